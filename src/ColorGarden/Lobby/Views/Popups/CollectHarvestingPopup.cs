/*
 * Shows an amount of harvested coins and offers three outcomes: close, collect, or watch a
 * rewarded IronSource video, which leads to OnSubmittedWithAd. Which ad callback raises
 * OnSubmittedWithAd depends on the platform: on iPhone it is the video-closed event, elsewhere the
 * rewarded event.
 */
using System;
using Core;
using Game.BELBEREL_Engine.Scripts.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class CollectHarvestingPopup : MonoBehaviour, ICollectHarvestingPopup
    {
        public event Action Closed;
        public event Action Submitted;
        public event Action OnSubmittedWithAd;

        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _collectButton;
        [SerializeField] private Button _watchAdAndMultiplyButton;

        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _coinsAmountText;
        
        private double _harvestingAmount;
        private void Awake()
        {
            AddEventHandlersToButtons();
            // Only one of the two ad callbacks is subscribed; on iPhone the early return skips the
            // rewarded subscription.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
                return;
            }

            IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        }

        public GameObject GetPopupView => gameObject; 
        public void InitHarvestingAmount(double value)
        {
            _harvestingAmount = value;
            // Format "N1" gives one decimal digit with group separators, e.g. 1234.56 shows as
            // "1,234.6" under an English culture.
            _coinsAmountText.text = _harvestingAmount.ToString("N1");
        }

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        private void AddEventHandlersToButtons()
        {
            _closeButton.onClick.AddListener(PopupOnCloseButtonClicked);
            _collectButton.onClick.AddListener(PopupOnSubmitButtonClicked);
            _watchAdAndMultiplyButton.onClick.AddListener(PopupOnRewardButtonClick);
        }

        private void RewardedVideoAdClosedEvent() => OnSubmittedWithAd?.Invoke();


        private void RewardedVideoAdRewardedEvent(IronSourcePlacement value)
        {
            // Unsubscribes itself, so after the first reward later rewarded videos no longer raise
            // OnSubmittedWithAd; the iPhone closed-event handler stays subscribed.
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
            
            OnSubmittedWithAd?.Invoke();
        }

        private void PopupOnRewardButtonClick()
        {
            if (!IronSource.Agent.isRewardedVideoAvailable())
            {
                // Disabling the Button component leaves it visible but stops it reacting to
                // clicks, and nothing in this class enables it again.
                _watchAdAndMultiplyButton.enabled = false;
            }
            else
            {
                IronSource.Agent.showRewardedVideo();
            }
        }

        private void PopupOnSubmitButtonClicked() => Submitted?.Invoke();

        private void PopupOnCloseButtonClicked() => Closed?.Invoke();
    }
}
