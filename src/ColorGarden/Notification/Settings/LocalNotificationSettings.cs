using System;

namespace ColorGarden.Notification.Settings
{
    /// <summary>
    /// One local notification's settings, listed in the LocalNotificationSettingsInstaller asset.
    /// Nothing reads them yet, so they hold no fields.
    /// </summary>
    [Serializable]
    public class LocalNotificationSettings
    {
    }
}
