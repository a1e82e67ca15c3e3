/*
 * Map-unlock analytics event that reports the unlocked map's id under the key MapID, added to the
 * base payload.
 */
using System.Collections.Generic;

public class AnalyticsEventMapUnlock : AnalyticsEventBase
{
    
    public string MapId;

    public override string EventName => AnalyticsEventTypes.MapUnlocked;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            
            data.Add("MapID", MapId);
            return data;
        }
    }
}
