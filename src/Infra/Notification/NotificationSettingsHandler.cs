using Infra.Core;

namespace Infra.Notification
{
    /// <summary>
    /// Keeps the switch in local storage as a "disabled" flag, under the key the settings popup
    /// reads.
    /// </summary>
    public class NotificationSettingsHandler : INotificationSettingsHandler
    {
        public const string NotificationDisabledKey = "GameSettings_NotificationDisabled";

        private readonly ILocalStorage _localStorage;

        public NotificationSettingsHandler(ILocalStorage localStorage)
        {
            _localStorage = localStorage;
        }

        public void SetNotificationsState(bool enabled)
        {
            _localStorage.SetData(NotificationDisabledKey, !enabled);
        }
    }
}
