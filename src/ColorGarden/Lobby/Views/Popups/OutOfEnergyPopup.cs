/*
 * Popup offered when energy runs out. It combines an energy reward button for the last unlocked
 * map with a notify-me switch and a timer copied from the top panel. OnEnable applies the stored
 * notify setting, which also sets the switch sprite, and enables the reward button only if
 * GameManager says the energy reward is available for that map. Update mirrors the top panel timer
 * every frame. FixedUpdate counts down to the next reward time and restores the "Get N pack" text
 * once that time has passed. Tapping the reward button turns it off before AdRewardSubmitted is
 * raised.
 */
using System;
using Assets.Scripts;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using Game.Scripts.UI;
using Game.Scripts.UI.GameTopPanel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ColorGarden.Lobby.Views.Popups
{

    public class OutOfEnergyPopup : BasePopupDecorator, IOutOfEnergyPopup
    {
        /// <summary>
        /// Awake's InitRewardRvText reads AddEnergyPerRV from this field, so it must be injected
        /// before Awake runs.
        /// </summary>
        [Inject] private GameResourcesConfig _resourcesConfig;
        private const string RewardRVTxtFormat = "Get {0} pack";
        public event Action AdRewardSubmitted;

        #region Fields

        [Header("Buttons:")]
        [SerializeField] private Button _getRewardButton;
        [SerializeField] private Button _switchButton;

        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _timerValue;
        [SerializeField] private TextMeshProUGUI _rewardRVLabel;

        [Header("Sprites:")]
        [SerializeField] private Sprite[] _onOffSprites;

        #endregion

        #region Properties

        public bool IsInteractableADsRewardButton { set => this._getRewardButton.interactable = value; }

        #endregion

        #region UnityEvents

        protected override void Awake()
        {
            base.Awake();
            InitRewardRvText();
            InitButtons();

        }

        private void OnEnable()
        {
            // Re-applies the stored setting so the switch sprite matches it each time the popup
            // opens.
            HandleSwitch(GameManager.instance.GetIsNotifyMe());
            IsInteractableADsRewardButton = GameManager.instance.IsEnergyRVAvailable(LastUnlockedMapID);
        }

        void Update()
        {
            // Copies the top panel's timer text every frame, so this label only shows what that
            // panel currently displays.
            _timerValue.text = TopPanelView.instance.BlockBoxTimerValue;
        }

        void FixedUpdate()
        {
            if (GameManager.instance.GetNextRVEnergyDate(LastUnlockedMapID) > DateTime.Now)
            {
                TimeSpan timeRemaining = GameManager.instance.GetNextRVEnergyDate(LastUnlockedMapID) - DateTime.Now;
                _rewardRVLabel.text = TimeSpanUtil.GetFormattedTime(timeRemaining);
            }
            else
            {
                // With AddEnergyPerRV of 2, the idle text is "Get 2 pack"; the label is reset only
                // when it differs from that, so the reset happens once after the countdown ends.
                if (_rewardRVLabel.text.Equals(string.Format(RewardRVTxtFormat, _resourcesConfig.AddEnergyPerRV)) == false)
                {
                    InitRewardRvText();
                }
            }
        }

        #endregion

        #region Service
        
        private string LastUnlockedMapID => GameLogic.instance.GameModel.LastUnlockedMapDescription.id;
        
        private void InitRewardRvText()
        {
            this._rewardRVLabel.text = string.Format(RewardRVTxtFormat, _resourcesConfig.AddEnergyPerRV);
        }

        private void InitButtons()
        {
            this._getRewardButton.onClick.AddListener(HandleGetRewardButtonClick);
            this._switchButton.onClick.AddListener(ToggleIsNotification);
        }

        /// <summary>
        /// Flips the stored notify-me value. HandleSwitch then updates both the sprite and
        /// GameManager in one place.
        /// </summary>
        private void ToggleIsNotification()
        {
            HandleSwitch(!GameManager.instance.GetIsNotifyMe());
        }

        private void HandleSwitch(bool isOnNotifications)
        {
            this._switchButton.image.sprite = isOnNotifications ? this._onOffSprites[0] : this._onOffSprites[1];
            GameManager.instance.UpdateIsNotifyMe(isOnNotifications);
        }

        private void HandleGetRewardButtonClick()
        {
            this.IsInteractableADsRewardButton = false;
            this.AdRewardSubmitted?.Invoke();
        }

        #endregion
    }
}
