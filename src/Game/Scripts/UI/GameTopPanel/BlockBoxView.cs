/*
 * Top-panel widget showing block energy and the countdown to the next energy unit, with a button
 * that raises AddMoreCoinsClicked after a click sound. Awake wires the button and builds Point, a
 * fly-to target made from the icon transform and canvas. Values are pushed in from outside through
 * BlockEnergyAmount, TimeValue and UpdateNextEnergyTimer.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Infra.AtoB;
using Infra.AudioManager;

namespace Game.Scripts.UI.GameTopPanel
{
    public class BlockBoxView : MonoBehaviour, IBlockBoxView, IBesierPointable, IViewAudioRequester
    {
        [Header("Buttons:")]
        [SerializeField] private Button _addMoreButton;
        
        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _timer;
        [SerializeField] private TextMeshProUGUI _blockEnergyAmountTxt;
        
        [SerializeField] private Transform _blockBoxIconTransform;
        [SerializeField] private Canvas _canvas;

        private IViewAudioManager _viewAudioManager;
        /// <summary>
        /// Backing value kept so the getter never has to parse the label text.
        /// </summary>
        private int _blockEnergyAmount;

        public IViewAudioManager ViewAudioManager
        {
            set => _viewAudioManager = value;
        }
        
        public event Action AddMoreCoinsClicked;
        
        public string TimeValue
        {
            get => _timer.text;
            set => _timer.text = value;
        }

        public int BlockEnergyAmount
        {
            get => _blockEnergyAmount;
            set
            {
                _blockEnergyAmount = value;
                _blockEnergyAmountTxt.text = value.ToString();
            }
        }

        /// <summary>
        /// Stays null until Awake has run.
        /// </summary>
        public BesierPointInput Point { get; private set; }

        public void UpdateNextEnergyTimer(TimeSpan timeSpan)
        {
            // Writes the same label as TimeValue, so whichever is set last is what shows.
            _timer.text = TimeSpanUtil.GetFormattedTime(timeSpan);
        }
        
        #region UNITY_CALLBACKS
        
        private void Awake()
        {
            InitializeButtons();
            InitializePoint();
        }
        
        #endregion

        #region PRIVATE_METHODS
        
        private void InitializeButtons()
        {
            _addMoreButton.onClick.AddListener(HandleOnAddMoreClicked);
        }

        private void InitializePoint()
        {
            Point = new BesierPointInput
            {
                Point = _blockBoxIconTransform,
                Canvas = _canvas
            };
        }

        private void HandleOnAddMoreClicked()
        {
            // Null-conditional, so a click without an audio manager still raises the event.
            _viewAudioManager?.PlaySound("ButtonClicked");
            AddMoreCoinsClicked?.Invoke();
        }
        
        #endregion
    }
}
