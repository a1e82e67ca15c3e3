/*
 * Level-up analytics event whose Data adds the reached level under the key Level to the base
 * payload.
 */
using System.Collections.Generic;

public class AnalyticsEventLevelUp : AnalyticsEventBase
{
    
    public int level;
    
    public override string EventName => AnalyticsEventTypes.LevelUp;

    public override Dictionary<string, object> Data
    {
        get
        {
            Dictionary<string, object> data = base.Data;
            data.Add("Level", level);
            return data;
        }
    }
}
