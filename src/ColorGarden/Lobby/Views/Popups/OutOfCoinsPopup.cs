/*
 * Popup offered when coins run out, with a button to claim a coin reward tied to the last unlocked
 * map. Each time it is enabled, it enables the reward button only if GameManager reports the coin
 * reward available for that map. Every physics step it shows a countdown to the next reward time.
 * Once that time has passed, it restores the "Free N coins" text. A click turns the button off
 * before raising AdRewardSubmitted, so the button stays off until OnEnable or a caller sets
 * IsInteractableADsRewardButton again.
 */
using System;
using Assets.Scripts;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI;
using Game.Scripts.UI.GameTopPanel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{

    public class OutOfCoinsPopup : BasePopupDecorator, IOutOfCoinsPopup
    {
        private const string RewardRVTxtFormat = "Free {0} coins";
        public event Action AdRewardSubmitted;

        #region Fields

        [Header("Buttons:")]
        [SerializeField] private Button _getADsRewardButton;

        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _rewardRVLabel;

        #endregion

        #region Properties

        public bool IsInteractableADsRewardButton { set => this._getADsRewardButton.interactable = value; }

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
            // Writes the stored notify-me value straight back through UpdateIsNotifyMe; this popup
            // has no switch image to refresh.
            HandleSwitch(GameManager.instance.GetIsNotifyMe());
            IsInteractableADsRewardButton = GameManager.instance.IsCoinsRVAvailable(LastUnlockedMapID);
        }

        void FixedUpdate()
        {
            // Both sides use local time via DateTime.Now; while the next reward time is still
            // ahead, the label shows the remaining span.
            if (GameManager.instance.GetNextRVCoinsDate(LastUnlockedMapID) > DateTime.Now)
            {
                TimeSpan timeRemaining = GameManager.instance.GetNextRVCoinsDate(LastUnlockedMapID) - DateTime.Now;
                _rewardRVLabel.text = TimeSpanUtil.GetFormattedTime(timeRemaining);
            }
            else
            {
                // The label is rewritten only when it differs from the reward text. After the
                // countdown ends, the text is therefore set once rather than on every step.
                if (_rewardRVLabel.text.Equals(string.Format(RewardRVTxtFormat, CoinsRvSystem.CoinsRVAmount)) == false)
                {
                    InitRewardRvText();
                }
            }
        }

        #endregion

        #region Service

        /// <summary>
        /// Read again on each access, so the map used always follows the current last unlocked map.
        /// </summary>
        private string LastUnlockedMapID => GameLogic.instance.GameModel.LastUnlockedMapDescription.id;
        
        private Game.Scripts.Game.RVSystem.CoinsRVSystem CoinsRvSystem =>
            GameLogic.instance.GameModel.LastUnlockedMapData.CoinsRvSystem;
        
        private void InitRewardRvText()
        {
            this._rewardRVLabel.text = string.Format(RewardRVTxtFormat, CoinsRvSystem.CoinsRVAmount);
        }


        private void InitButtons()
        {
            this._getADsRewardButton.onClick.AddListener(HandleGetRewardButtonClick);
        }

        private void HandleSwitch(bool isOnNotifications)
        {
            GameManager.instance.UpdateIsNotifyMe(isOnNotifications);
        }

        /// <summary>
        /// The button is turned off first, so a second tap cannot raise the event again while
        /// listeners handle the first.
        /// </summary>
        private void HandleGetRewardButtonClick()
        {
            this.IsInteractableADsRewardButton = false;
            this.AdRewardSubmitted?.Invoke();
        }

        #endregion
    }
}
