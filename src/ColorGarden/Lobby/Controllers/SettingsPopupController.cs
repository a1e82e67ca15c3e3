/*
 * Shows the settings popup, fills in links, version and user id, and sets the sound, music and
 * notification toggles from local storage. It also marks the bottom settings button active until
 * stop. Toggle changes apply right away: sound and music go to both the audio manager and local
 * storage under the keys read at start, and notifications go to the notification settings handler.
 * Closing the popup completes the controller.
 */
using ColorGarden.Communication;
using ColorGarden.Lobby.Views.Popups;
using ColorGarden.Player;
using Infra.AudioManager;
using Infra.Controllers.Core;
using Infra.Core;
using Infra.Notification;
using UnityEngine;
using ColorGarden.BottomPanel;

namespace ColorGarden.Lobby.Controllers
{
    public class SettingsPopupController : ControllerWithResultBase
    {
        private readonly IAudioManager _audioManager;
        private readonly ISettingsPopup _settingsPopup;
        private readonly INotificationSettingsHandler _notificationSettingsHandler;
        private readonly ILocalStorage _localStorage;
        private readonly GameSession _gameSession;
        private readonly CommunicationSettings _communicationSettings;
        private readonly IBottomPanelView _bottomPanelView;

        public SettingsPopupController(
            IAudioManager audioManager,
            ISettingsPopup settingsPopup,
            INotificationSettingsHandler notificationSettingsHandler,
            ILocalStorage localStorage,
            GameSession gameSession,
            CommunicationSettings communicationSettings,
            ControllerFactory controllerFactory,
            IBottomPanelView bottomPanelView) : base(controllerFactory)
        {
            _audioManager = audioManager;
            _settingsPopup = settingsPopup;
            _notificationSettingsHandler = notificationSettingsHandler;
            _localStorage = localStorage;
            _gameSession = gameSession;
            _communicationSettings = communicationSettings;
            _bottomPanelView = bottomPanelView;
        }
        
        protected override void OnStart()
        {
           
            _bottomPanelView.SettingsButton.IsActivated = true;
            _settingsPopup.SetActive(true);
            _settingsPopup.SetTermsUrl(_communicationSettings.TermsUrl);
            _settingsPopup.SetPrivacyPolicyUrl(_communicationSettings.PrivacyPolicyUrl);
            // Falls back to the device identifier when there is no session, token or user id; the
            // same id is both shown and put into the support link.
            var userId = _gameSession?.SessionToken?.UserId ?? SystemInfo.deviceUniqueIdentifier;
            // SupportUrl is used as a format string with three arguments: the literal "cl", the
            // platform enum as an integer, and the user id. A placeholder beyond {2} would throw a
            // FormatException.
            _settingsPopup.SetSupportUrl(string.Format(_communicationSettings.SupportUrl, "cl",(int)Application.platform, userId));
            _settingsPopup.SetApplicationVersion(Application.version);
            _settingsPopup.SetUserId(userId);
            
            var isSfxMuted = _localStorage.GetData<bool>("GameSettings_IsSfxMuted");
            // Stored flags mean muted or disabled, so they are inverted into the on-state that the
            // popup displays.
            _settingsPopup.SetSoundFxState(!isSfxMuted);

            var isMusicMuted = _localStorage.GetData<bool>("GameSettings_IsMusicMuted");
            _settingsPopup.SetMusicState(!isMusicMuted);
            
            var isNotificationDisabled = _localStorage.GetData<bool>("GameSettings_NotificationDisabled");
            // SettingsPopupOnNotificationsOn does not write this key; it hands the new value to
            // the notification handler instead.
            _settingsPopup.SetNotificationState(!isNotificationDisabled);

            
        }

        protected override void OnStop()
        {
            _bottomPanelView.SettingsButton.IsActivated = false;
            _settingsPopup.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _settingsPopup.Closed += SettingsPopupOnClosed;
            _settingsPopup.MusicOn += SettingsPopupOnMusicOn;
            _settingsPopup.SoundFxOn += SettingsPopupOnSoundFxOn;
            _settingsPopup.NotificationsOn += SettingsPopupOnNotificationsOn;
        }
        
        protected override void RemoveEventHandlers()
        {
            _settingsPopup.Closed -= SettingsPopupOnClosed;
            _settingsPopup.MusicOn -= SettingsPopupOnMusicOn;
            _settingsPopup.SoundFxOn -= SettingsPopupOnSoundFxOn;
            _settingsPopup.NotificationsOn -= SettingsPopupOnNotificationsOn;
        }

        private void SettingsPopupOnNotificationsOn(bool value)
        {
            _notificationSettingsHandler.SetNotificationsState(value);
        }

        private void SettingsPopupOnSoundFxOn(bool value)
        {
            // The popup reports "on" while the audio manager and storage hold "muted", hence the
            // negation in both places.
            _audioManager.IsSfxMuted = !value;
            _localStorage.SetData("GameSettings_IsSfxMuted", !value);
        }

        private void SettingsPopupOnMusicOn(bool value)
        {
            _audioManager.IsMusicMuted = !value;
            _localStorage.SetData("GameSettings_IsMusicMuted", !value);
        }

        private void SettingsPopupOnClosed()
        {
            Complete(new ControllerResultBase(this));
        }
    }
}
