/*
 * Tutorial-end analytics event reporting how long the tutorial took.
 */
using System.Collections.Generic;

public class AnalyticsEventTutorialFinished : AnalyticsEventBase
{
    
    public double TutorialLength { get; set; }
    
    public override string EventName => AnalyticsEventTypes.TutorialFinished;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;

            data.Add("TutorialLength", TutorialLength);
            // TutorialEnd is always true; the key marks completion next to the length.
            data.Add("TutorialEnd", true);

            return data;
        }
    }
}
