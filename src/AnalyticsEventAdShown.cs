/*
 * Analytics event for an ad impression, with the same payload shape as the ad-click event but
 * reported under the AdShown event name.
 */
using System.Collections.Generic;

public class AnalyticsEventAdShown : AnalyticsEventBase
{
    
    public int adNumber;
    
    public string adType;
    
    public override string EventName => AnalyticsEventTypes.AdShown;
    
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
