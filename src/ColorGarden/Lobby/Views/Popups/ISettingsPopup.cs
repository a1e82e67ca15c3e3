/*
 * Settings popup that raises on/off events for music, sound effects and notifications, and accepts
 * URLs, the app version, the user id and the three toggle states pushed in from code.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ISettingsPopup : IPopup
    {
        event Action<bool> MusicOn;
        event Action<bool> SoundFxOn;
        event Action<bool> NotificationsOn;

        void ShowRateUsPopup();
        void SetTermsUrl(string communicationSettingsTermsUrl);
        void SetPrivacyPolicyUrl(string communicationSettingsPrivacyPolicyUrl);
        void SetSupportUrl(string supportUrl);
        void SetApplicationVersion(string version);
        void SetUserId(string userId);
        /// <summary>
        /// Setters for the same three toggles that the events above report.
        /// </summary>
        void SetSoundFxState(bool value);
        void SetMusicState(bool value);
        void SetNotificationState(bool value);
    }
}
