/*
 * Popup-closed analytics event reporting which action the player took on the popup and what
 * triggered it, added to the base payload.
 */
using System.Collections.Generic;

public class AnalyticsEventPopupClosed : AnalyticsEventBase
{
    
    public string PopupActionTaken;
    
    public string TriggeredBy;
    
    public override string EventName => AnalyticsEventTypes.PopupClosed;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            
            data.Add("PopupActionTaken", PopupActionTaken);
            data.Add("TriggeredBy", TriggeredBy);

            return data;
        }
    }
}
