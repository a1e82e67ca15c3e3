/*
 * Settings popup with music, sound-effect and notification toggles, links to privacy policy, terms
 * and support, and labels for app version and user id. Awake wires every toggle and button. It
 * also subscribes to the rate-game view's open, close and click events to play matching sounds. A
 * user's toggle change raises MusicOn, SoundFxOn or NotificationsOn and then plays a click, while
 * the Set...State methods only update what is shown. Each link button opens whatever URL string is
 * stored when it is tapped, so the Set...Url methods need to be called first.
 */
using System;
using ColorGarden.Lobby.GDPR;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI;
using Infra.AudioManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace ColorGarden.Lobby.Views.Popups
{
    public class SettingsPopup : BasePopupDecorator, ISettingsPopup
    {
        /// <summary>
        /// Injected rate-game view; Awake subscribes to it, so injection must happen before Awake.
        /// </summary>
        [Inject] private IRateGameView _rateGameView;
        [Inject] private IViewAudioManager _viewAudioManager;
        
        [Header("Buttons")]
        [SerializeField] private Toggle _soundToggle;
        [SerializeField] private Toggle _soundFxToggle;
        [SerializeField] private Toggle _notificationToggle;
        [SerializeField] private Button _privacyPolicyButton;
        [SerializeField] private Button _termsButton;
        [SerializeField] private Button _supportButton;

        [Header("Support info")]
        [SerializeField] private TMPro.TMP_Text _appVersion;
        [SerializeField] private TMPro.TMP_Text _userId;

        /// <summary>
        /// These stay null until the matching Set...Url call, and they are stored as given without
        /// checks.
        /// </summary>
        private string _termsUrl;
        private string _privacyPolicyUrl;
        private string _supportUrl;
        
        public event Action<bool> MusicOn;
        public event Action<bool> SoundFxOn;
        public event Action<bool> NotificationsOn;

        protected override void Awake()
        {
            base.Awake();
            _soundToggle.onValueChanged.AddListener(OnSoundClicked);
            _soundFxToggle.onValueChanged.AddListener(OnSoundFxClicked);
            _notificationToggle.onValueChanged.AddListener(OnNotificationClicked);
            _privacyPolicyButton.onClick.AddListener(OnPrivacyPolicyClicked);
            _termsButton.onClick.AddListener(OnTermsClicked);
            _supportButton.onClick.AddListener(OnSupportClicked);
            
            // These handlers let the popup play open, close and click sounds for the rate view,
            // which plays none of its own here.
            _rateGameView.PopupOpened += RateGameViewOnPopupOpened;
            _rateGameView.PopupClosed += RateGameViewOnPopupClosed;
            _rateGameView.ButtonClicked += RateGameViewOnButtonClicked;
        }

        private void Start()
        {
        }

        /// <summary>
        /// Delegates to the injected rate view; when its popup opens and closes, the handlers wired
        /// in Awake play the popup sounds.
        /// </summary>
        public void ShowRateUsPopup()
        {
            _rateGameView.TriggerRating(true);
        }

        public void SetTermsUrl(string termsUrl)
        {
            _termsUrl = termsUrl;
        }

        public void SetPrivacyPolicyUrl(string privacyPolicyUrl)
        {
            _privacyPolicyUrl = privacyPolicyUrl;
        }

        public void SetSupportUrl(string supportUrl)
        {
            _supportUrl = supportUrl;
        }

        public void SetApplicationVersion(string version)
        {
            // For example, "1.2" is shown as "Version 1.2".
            _appVersion.text = "Version " + version;
        }

        public void SetUserId(string userId)
        {
            // For example, "abc" is shown as "User id: abc".
            _userId.text = "User id: " + userId;
        }

        /// <summary>
        /// Shows the value without firing onValueChanged, so neither SoundFxOn nor the click sound
        /// follows; only a user tap raises them.
        /// </summary>
        public void SetSoundFxState(bool value)
        {
            _soundFxToggle.SetIsOnWithoutNotify(value);
        }

        /// <summary>
        /// Shows the value without raising MusicOn or playing the click sound.
        /// </summary>
        public void SetMusicState(bool value)
        {
            _soundToggle.SetIsOnWithoutNotify(value);
        }

        /// <summary>
        /// Shows the value without raising NotificationsOn or playing the click sound.
        /// </summary>
        public void SetNotificationState(bool value)
        {
            _notificationToggle.SetIsOnWithoutNotify(value);
        }

        private void OnNotificationClicked(bool isOn)
        {
            // Listeners get the new value before the click sound plays. The event fires only for
            // user changes, not for SetNotificationState.
            NotificationsOn?.Invoke(isOn);
            _viewAudioManager.PlaySound("ButtonClicked");
        }

        private void OnSoundFxClicked(bool isOn)
        {
            SoundFxOn?.Invoke(isOn);
            _viewAudioManager.PlaySound("ButtonClicked");
        }

        private void OnSoundClicked(bool isOn)
        {
            MusicOn?.Invoke(isOn);
            _viewAudioManager.PlaySound("ButtonClicked");
        }

        /// <summary>
        /// The click sound starts before the URL opens, which may take the app to the background.
        /// </summary>
        private void OnSupportClicked()
        {
            _viewAudioManager.PlaySound("ButtonClicked");
            Application.OpenURL(_supportUrl);
        }
        
        private void OnTermsClicked()
        {
            _viewAudioManager.PlaySound("ButtonClicked");
            Application.OpenURL(_termsUrl);
        }

        private void OnPrivacyPolicyClicked()
        {
            _viewAudioManager.PlaySound("ButtonClicked");
            Application.OpenURL(_privacyPolicyUrl);
        }
        
        private void RateGameViewOnButtonClicked()
        {
            _viewAudioManager.PlaySound("ButtonClicked");
        }
        
        private void RateGameViewOnPopupClosed()
        {
            // Stops sounds in the "Popup" group first, passing true, then plays PopupClose in that
            // same group, so popup sounds do not stack.
            _viewAudioManager.StopSounds("Popup", true);
            _viewAudioManager.PlaySound("PopupClose", "Popup");
        }
        
        private void RateGameViewOnPopupOpened()
        {
            // Same order as on close: clear the "Popup" group, then play PopupOpen in it.
            _viewAudioManager.StopSounds("Popup", true);
            _viewAudioManager.PlaySound("PopupOpen", "Popup");
        }

}
}
