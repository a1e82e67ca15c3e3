/*
 * Analytics event for an ad click: Data adds the ad type and ad number to the base payload under
 * the keys Ad_Type and Ad_Number.
 */
using System.Collections.Generic;

public class AnalyticsEventAdClicked : AnalyticsEventBase
{
    
    public int adNumber;
    
    public string adType;
    
    public override string EventName => AnalyticsEventTypes.AdClicked;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;

            data.Add("Ad_Type", adType);
            data.Add("Ad_Number", adNumber);

            return data;
        }
    }
}
