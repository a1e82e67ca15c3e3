/*
 * Attribution analytics event that forwards RawData, unparsed, under the key Raw_Data on top of
 * the base payload.
 */
using System.Collections.Generic;

public class AnalyticsEventPlayerAttribution : AnalyticsEventBase
{
    public string RawData;
    
    public override string EventName => AnalyticsEventTypes.PlayerAttribution;

    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            
            data.Add("Raw_Data", RawData);

            return data;
        }
    }
}
