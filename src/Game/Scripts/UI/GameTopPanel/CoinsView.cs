/*
 * Top-panel coin widget that shows the coin balance and earning rate. It switches between a
 * countdown state and a collect state for harvested coins. Two buttons raise AddMoreCoinsClicked
 * and CollectHarvestedCoinsClicked, each after a click sound, and CollectHarvestedCoins lets code
 * trigger the same collect path. Awake wires the buttons and builds Point, the fly-to target at
 * the coin icon. Setting CoinAmount or CoinPerMin also plays a HitScaler pulse on the matching
 * label.
 */
using System;
using Infra.AtoB;
using Infra.AudioManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Game.Scripts.Utilities;
using Assets.Game.Scripts.UI;

namespace Game.Scripts.UI.GameTopPanel
{
    public class CoinsView : MonoBehaviour, ICoinsView, IBesierPointable, IViewAudioRequester
    {
        /// <summary>
        /// The placeholder receives an already formatted rate string.
        /// </summary>
        private const string CoinsPerMinFormat = "{0} / HOUR";
        
        #region SERIALIZED_FIELDS
        
        [SerializeField] private Button _addMoreButton;
        
        [SerializeField] private TextMeshProUGUI _coinAmountLabel;
        [SerializeField] private TextMeshProUGUI _infoCoinPerMin;
        [SerializeField] private HitScaler _coinScaler;
        [SerializeField] private HitScaler _coinPerMinScaler;

        [SerializeField] private GameObject _timerState;
        [SerializeField] private TextMeshProUGUI _collectTimerText;
        
        [SerializeField] private GameObject _collectState;
        [SerializeField] private Button _collectButton;
        [SerializeField] private TextMeshProUGUI _readyToCollectCoinsAmount;
        
        [SerializeField] private Transform _coinIconTransform;
        [SerializeField] private Canvas _canvas;
        
        #endregion

        #region BE/FE_FIELDS
        
        public event Action CollectHarvestedCoinsClicked;
        public event Action AddMoreCoinsClicked;
        
        private IViewAudioManager _viewAudioManager;
        public IViewAudioManager ViewAudioManager
        {
            set => _viewAudioManager = value;
        }
        
        public RectTransform CollectButton => _collectButton.GetComponent<RectTransform>();

        public BesierPointInput Point { get; private set; }

        public double CoinAmount
        {
            set
            {
                _coinScaler.Hit(1);
                // Shortened form, so 12345 shows as "12.3K".
                _coinAmountLabel.text = value.ToShortenedString();
            }
        }
        
        public double CoinPerMin
        {
            set
            {
                _coinPerMinScaler.Hit(1);
                // Rates below 1 are shown times 100 with a "C" suffix, so 0.256 becomes "26C /
                // HOUR"; from 1 up the value is rounded to one decimal, so 3.14 becomes "3.1 /
                // HOUR".
                if (value < 1d)
                {
                    _infoCoinPerMin.text = string.Format(CoinsPerMinFormat, (Math.Round(value * 100) + "C"));
                }
                else
                {
                    _infoCoinPerMin.text = string.Format(CoinsPerMinFormat, Math.Round(value, 1) + "");
                }
            }
        }
        
        public void SetReadyToCollect(bool isReadyToCollect)
        {
            // Exactly one of the two states is visible at any time.
            _timerState.SetActive(!isReadyToCollect);
            _collectState.SetActive(isReadyToCollect);
        }
        
        public void UpdateTimerView(TimeSpan timeSpan)
        {
            _collectTimerText.text = "COLLECT IN: " + TimeSpanUtil.GetFormattedTime(timeSpan);
        }
        
        public void CollectHarvestedCoins()
        {
            //simulate function call with keeping click sound
            HandleOnCollectCLick();
        }
        
        public void SetReadyToCollectValue(double value)
        {
            // Shown with plain ToString, not shortened like the balance.
            _readyToCollectCoinsAmount.text = value.ToString();
        }
        
        #endregion

        #region UNITY_CALLBACKS
        
        private void Awake()
        {
            Initialize();
        }
        
        #endregion
        
        #region PRIVATE_METHODS
        
        private void Initialize()
        {
            InitializeButtons();
            InitializePoint();
        }

        private void InitializeButtons()
        {
            _addMoreButton.onClick.AddListener(HandleOnAddMoreClicked);
            _collectButton.onClick.AddListener(HandleOnCollectCLick);
        }

        private void InitializePoint()
        {
            Point = new BesierPointInput
            {
                Point = _coinIconTransform,
                Canvas = _canvas
            };
        }
        
        private void HandleOnAddMoreClicked()
        {
            // ViewAudioManager must be set before the first click, because this call has no null
            // guard and the event is raised only after it.
            _viewAudioManager.PlaySound("ButtonClicked");
            AddMoreCoinsClicked?.Invoke();
        }

        private void HandleOnCollectCLick()
        {
            _viewAudioManager.PlaySound("ButtonClicked");
            CollectHarvestedCoinsClicked?.Invoke();
        }
        #endregion
    }
}
