/*
 * Rewarded-video completion event reporting ad type, ad number, trigger and the granted reward as
 * a one-entry ExtraRewards map.
 */
using System.Collections.Generic;
using Infra.AdVideoReward;

public class AnalyticsEventRVCompleted : AnalyticsEventBase
{
    
    public int AdNumber;
    
    public string AdType;
    
    public string TriggeredBy;
    
    public long RewardValue;
    
    public string RewardType;
    
    public override string EventName => AnalyticsEventTypes.RVCompleted;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            
            data.Add("Ad_Type", AdType);
            data.Add("TriggeredBy", TriggeredBy);
            
            // A nested map keyed by RewardType: RewardType Coins with RewardValue 50 gives {Coins:
            // 50}, and a null RewardType throws ArgumentNullException in the initializer.
            data.Add("ExtraRewards",new Dictionary<string, long>
            {
                {RewardType, RewardValue }
            });
            
            data.Add("Ad_Number", AdNumber);

            return data;
        }
    }
}
