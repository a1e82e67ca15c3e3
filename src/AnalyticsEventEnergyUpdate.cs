/*
 * Energy change analytics event: Data adds the energy amount, the energy type and what triggered
 * the change to the base payload, each under a key matching its field name.
 */
using System.Collections.Generic;

public class AnalyticsEventEnergyUpdate : AnalyticsEventBase
{

    public string EnergyType;

    public string TriggeredBy;

    public int EnergyAmount;

    public override string EventName => AnalyticsEventTypes.EnergyUpdate;

    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            
            data.Add("EnergyAmount", EnergyAmount);
            data.Add("EnergyType", EnergyType);
            data.Add("TriggeredBy", TriggeredBy);

            return data;
        }
    }
}
