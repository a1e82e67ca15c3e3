/*
 * Popup-opened analytics event with the same action and trigger keys as the closed event, plus an
 * IsPushed flag, added to the base payload.
 */
using System.Collections.Generic;

public class AnalyticsEventPopupOpened : AnalyticsEventBase
{
    public string PopupActionTaken;
    
    public bool IsPushed;
    
    public string TriggeredBy;
    
    public override string EventName => AnalyticsEventTypes.PopupOpened;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            
            data.Add("PopupActionTaken", PopupActionTaken);
            data.Add("IsPushed", IsPushed);
            data.Add("TriggeredBy", TriggeredBy);

            return data;
        }
    }
}
