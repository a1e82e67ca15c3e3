namespace Infra.Notification
{
    /// <summary>
    /// The settings' notification switch.
    /// </summary>
    public interface INotificationSettingsHandler
    {
        void SetNotificationsState(bool enabled);
    }
}
