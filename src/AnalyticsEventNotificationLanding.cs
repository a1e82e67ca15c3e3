/*
 * Notification-click analytics event carrying the notification id and text under Notification_ID
 * and Text; it shares its event name with the return-notification event.
 */
using System.Collections.Generic;

public class AnalyticsEventNotificationLanding : AnalyticsEventBase
{
    public int notificationID;
    
    public string text;
    
    public override string EventName => AnalyticsEventTypes.Notification;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            
            data.Add("Notification_ID", notificationID);
            data.Add("Text", text);

            return data;
        }
    }
}
