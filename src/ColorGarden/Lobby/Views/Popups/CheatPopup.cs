/*
 * Exposes tuning values typed into input fields, and raises Closed or Submitted when its close or
 * submit button is clicked. Each value property parses its field's text on every read, so a value
 * reflects whatever is typed at the moment it is read.
 */
using System;
using Core;
using Game.BELBEREL_Engine.Scripts.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class CheatPopup : MonoBehaviour, ICheatPopup
    {
        public event Action Closed;
        public event Action Submitted;
    
        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _submitButton;
    
        [Header("Texts:")]
        [SerializeField] private TMP_InputField _respawnTI;
        [SerializeField] private TMP_InputField _energyRewardTI;
        [SerializeField] private TMP_InputField _energyCapTI;
        [SerializeField] private TMP_InputField _initHarvestingPerMinTI;
        [SerializeField] private TMP_InputField _harvestingPerStarTI;
        [SerializeField] private TMP_InputField _harvestingOfflineRateTi;
        [SerializeField] private TMP_InputField _harvestingUpdateUITI;
        [SerializeField] private TMP_InputField _harvestingPerDayPeriod;
        [SerializeField] private TMP_InputField _startNewUserCoinsTI;

        public GameObject GetPopupView => gameObject;
        /// <summary>
        /// Divides the typed number by 60: text "90" yields 1.5. float.Parse uses the current
        /// culture, so the decimal separator it accepts depends on device settings.
        /// </summary>
        public float EnergyRespawnTime => float.Parse(_respawnTI.text) / 60f;
        /// <summary>
        /// int.Parse throws a FormatException on empty or non-numeric text and an OverflowException
        /// outside int range, so reading any of these properties can throw.
        /// </summary>
        public int EnergyRewardCount => int.Parse(_energyRewardTI.text);
        public int EnergyCap => int.Parse(_energyCapTI.text);
        public int InitHarvestingPerMin => int.Parse(_initHarvestingPerMinTI.text);
        public int HarvestingPerStar => int.Parse(_harvestingPerStarTI.text);
        public float HarvestingOfflineRate => float.Parse(_harvestingOfflineRateTi.text);
        public float HarvestingRewardPeriod => float.Parse(_harvestingPerDayPeriod.text);
        public float HarvestingUpdateUI => float.Parse(_harvestingUpdateUITI.text);
        public int StartNewUserCoins => int.Parse(_startNewUserCoinsTI.text);
        
        private void Awake()
        {
            // Listeners are added in Awake, which runs when the object is first activated, so
            // clicks only raise events after that point.
            _closeButton.onClick.AddListener(CheatPopupOnCloseButtonClicked);
            _submitButton.onClick.AddListener(CheatPopupOnSubmitButtonClicked);
        }

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        private void CheatPopupOnSubmitButtonClicked() => Submitted?.Invoke();

        private void CheatPopupOnCloseButtonClicked() => Closed?.Invoke();
    }
}
