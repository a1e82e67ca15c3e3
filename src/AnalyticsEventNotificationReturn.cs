/*
 * Local-notification return event, sent under the same Notification_Clicked name as the landing
 * event and told apart by a fixed Type value.
 */
using System.Collections.Generic;

public class AnalyticsEventNotificationReturn : AnalyticsEventBase
{
    public int DaysAfterPlaying;
    
    public string Message;
    
    public override string EventName => AnalyticsEventTypes.Notification;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            
            data.Add("Type", "LocalNotification");
            // DaysAfterPlaying is reported under the key DaysSinceLastLogin.
            data.Add("DaysSinceLastLogin", DaysAfterPlaying);
            data.Add("Message", Message);

            return data;
        }
    }
}
