/*
 * VIP subscription popup that fills its benefit labels from a serialized config in Awake and wires
 * its buttons. The audio manager arrives through a property setter rather than injection, so every
 * sound call is null-conditional and stays silent until it is set. The trial and subscribe buttons
 * only play a click here. The terms and privacy buttons open the stored URLs, which SetTermsUrl
 * and SetPrivacyPolicyUrl fill. On Android the restore label is hidden. Closing plays a click and
 * raises Closed without calling the base close handling.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Infra.AudioManager;

namespace ColorGarden.Lobby.Views.Popups
{
    
    public class VipPopup : BasePopupDecorator, IVipPopupView, IViewAudioRequester
    {
        private IViewAudioManager _viewAudioManager;

        [Header("Configurations")]
        [SerializeField] private VipSubscriptionConfig _vipSubscriptionConfig;
        [SerializeField] private Color _gradient;

        [Header("Buttons")]
        [SerializeField] private Button _trialButton;
        [SerializeField] private Button _subscribeButton;
        [SerializeField] private Button _termsButton;
        [SerializeField] private Button _privacyButton;

        [Header("Labels")]
        [SerializeField] private TextMeshProUGUI _packsInstantlyLabel;
        [SerializeField] private TextMeshProUGUI _packsPerDayLabel;
        [SerializeField] private TextMeshProUGUI _coinsPerMinBoostLabel;
        [SerializeField] private TextMeshProUGUI _restoreLabel;

        private string _termsUrl;
        private string _privacyPolicyUrl;
        
        public IViewAudioManager ViewAudioManager
        {
            set => _viewAudioManager = value;
        }

        public event Action Closed;

        /// <summary>
        /// Exposes the serialized color read-only to outside code.
        /// </summary>
        public Color Gradient => this._gradient;
        
        protected override void Awake()
        {
            base.Awake();
            // For example, EnergyInstantly of 3 shows "3 packs instantly".
            _packsInstantlyLabel.text = $"{_vipSubscriptionConfig.EnergyInstantly} packs instantly";
            // A multiplier of 2 shows "100% More packs per day".
            _packsPerDayLabel.text = $"{(_vipSubscriptionConfig.VipEnergyPerDurationMultiplier * 100 - 100)}% More packs per day";
            // Only the product is rounded here, unlike the packs line above. A multiplier of 1.5
            // gives Round(150) - 100 = 50, shown as "50% More coins per hour".
            _coinsPerMinBoostLabel.text = $"{Mathf.Round(_vipSubscriptionConfig.BoostCoinsPerMinMultiplier * 100) - 100}% More coins per hour";

            if (Application.platform == RuntimePlatform.Android)
            {
                this._restoreLabel.gameObject.SetActive(false);
            }

            // This listener does nothing beyond the click sound.
            _trialButton.onClick.AddListener(() =>
            {
                _viewAudioManager?.PlaySound("ButtonClicked");
            });
            
            _subscribeButton.onClick.AddListener(() =>
            {
                _viewAudioManager?.PlaySound("ButtonClicked");
            });

            // The lambda reads _termsUrl at click time, not when it is wired, so a later
            // SetTermsUrl still takes effect.
            _termsButton.onClick.AddListener(() =>
            {
                Application.OpenURL(_termsUrl);
            });
            
            _privacyButton.onClick.AddListener(() =>
            {
                Application.OpenURL(_privacyPolicyUrl);
            });
        }

        public void SetTermsUrl(string termsUrl)
        {
            _termsUrl = termsUrl;
        }

        public void SetPrivacyPolicyUrl(string privacyPolicyUrl)
        {
            _privacyPolicyUrl = privacyPolicyUrl;
        }
        
        /// <summary>
        /// Overrides the base close without calling it, so only the click sound and the Closed
        /// event happen here.
        /// </summary>
        protected override void PopupOnClose()
        {
            _viewAudioManager?.PlaySound("ButtonClicked");
            Closed?.Invoke();
        }
    }
}
