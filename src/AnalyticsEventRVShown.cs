/*
 * Rewarded-video shown event: Data adds ad type, trigger and ad number to the base payload, using
 * the same keys as the completion event apart from its reward map.
 */
using System.Collections.Generic;
using Infra.AdVideoReward;

public class AnalyticsEventRVShown : AnalyticsEventBase
{
    
    public int AdNumber;
    
    public string AdType;
    
    public string TriggeredBy;
    
    public override string EventName => AnalyticsEventTypes.RVShown;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            
            data.Add("Ad_Type", AdType);
            data.Add("TriggeredBy", TriggeredBy);
            data.Add("Ad_Number", AdNumber);

            return data;
        }
    }
}
