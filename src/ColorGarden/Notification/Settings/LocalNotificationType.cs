/*
 * Kinds of local notification: coin harvest, retention, and full packs.
 */
namespace ColorGarden.Notification.Settings
{
    public enum LocalNotificationType
    {
        CoinsHarvest,
        Retention,
        PacksFull,
    }
}
