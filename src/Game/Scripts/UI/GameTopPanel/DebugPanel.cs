/*
 * Turns clicks on the serialized buttons and edits to the proxy field into C# events, and does no
 * game logic itself. Awake wires each control to a private handler that raises the matching event
 * with a null-conditional call, so input with no subscriber does nothing. Subscribers decide what
 * each event means, including whether the debug button opens the inner panel through
 * SetPanelActive. SetActive and SetPanelActive work together: hiding the view also closes the
 * panel.
 */
using System;
using System.Net;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI;

namespace Game.Scripts.UI.GameTopPanel
{
    /// <summary>
    /// Tester panel that only raises events. All handling lives with the subscribers.
    /// </summary>
    public class DebugPanel : MonoBehaviour, IDebugPanelView, IView
    {
        /// <summary>
        /// Clicking this only raises OnDebugButtonClicked. Nothing in this class opens _panel in
        /// response.
        /// </summary>
        [Header("Debug button:")]
        [SerializeField] private Button _debugButton;
        [Header("Panel:")]
        [SerializeField] private GameObject _panel;
        [SerializeField] private Button _adsButton;
        [SerializeField] private Button _resetButton;
        [SerializeField] private Button _coinsButton;
        [SerializeField] private Button _energyButton;
        [SerializeField] private Button _vipButton;
        [SerializeField] private Button _expButton;
        [SerializeField] private TextAdapter _adsBtnText;
        /// <summary>
        /// The text is parsed as an IPv4 or IPv6 address each time it changes.
        /// </summary>
        [SerializeField] private InputField _proxyAddress;
        [SerializeField] private Button _finishLayer;
        [SerializeField] private Button _skipTutorial;
        [SerializeField] private Button _cheatButton;
        
        /// <summary>
        /// Each event is raised through ?.Invoke, so raising it with no subscribers is a no-op
        /// rather than a NullReferenceException.
        /// </summary>
        public event Action OnDebugButtonClicked;
        public event Action OnAdsButtonClicked;
        public event Action OnResetButtonClicked;
        public event Action OnCoinsButtonClicked;
        public event Action OnEnergyButtonClicked;
        public event Action OnVipButtonClicked;
        public event Action OnExpButtonClicked;
        /// <summary>
        /// The bool is true only when the text parsed as an address. When it is false, the address
        /// is IPAddress.None.
        /// </summary>
        public event Action<bool, IPAddress> OnProxyStateChanged;
        public event Action OnFillLayerButtonClicked;
        public event Action OnSkipTutorialCLicked;
        public event Action OnCheatButtonClicked;

        /// <summary>
        /// This property is write-only and needs _adsBtnText assigned in the inspector, or setting
        /// it throws.
        /// </summary>
        public string AdsButtonText
        {
            set => _adsBtnText.text = value;
        }

        /// <summary>
        /// Unity calls Awake once per instance, so listeners are not added twice when the object is
        /// toggled. If the object starts inactive, no control is wired until its first activation.
        /// </summary>
        private void Awake()
        {
            InitiallizeButtons();
        }

        private void InitiallizeButtons()
        {
            // The toggle button exists only in development builds. The listeners are still
            // registered in every build.
            _debugButton.gameObject.SetActive(Debug.isDebugBuild);
            _debugButton.onClick.AddListener(DebugPanelOnDebugButtonClicked);
            _adsButton.onClick.AddListener(DebugPanelOnAdsButtonClicked);
            _resetButton.onClick.AddListener(DebugPanelOnResetButtonClicked);
            _coinsButton.onClick.AddListener(DebugPanelOnCoinsButtonClicked);
            _energyButton.onClick.AddListener(DebugPanelOnEnergyButtonClicked);
            _vipButton.onClick.AddListener(DebugPanelOnVipButtonClicked);
            _expButton.onClick.AddListener(DebugPanelOnExpButtonClicked);
            // onValueChanged fires on each edit, so while typing, subscribers may receive several
            // state changes that flip between false and true.
            _proxyAddress.onValueChanged.AddListener(OnProxyTextChanged);
            _finishLayer.onClick.AddListener(OnFinishLayerClick);
            _skipTutorial.onClick.AddListener(OnSkipTutorialClick);
            _cheatButton.onClick.AddListener(DebugPanelOnCheatButtonClicked);
        }

        /// <summary>
        /// Assigning the field's text fires onValueChanged, so this also raises OnProxyStateChanged
        /// for the new value.
        /// </summary>
        public void SetProxyIp(string ip)
        {
            _proxyAddress.text = ip;
        }

        /// <summary>
        /// Any edit re-reports the proxy state. An empty or unparseable entry reports false with
        /// IPAddress.None, so subscribers never get a null address.
        /// </summary>
        private void OnProxyTextChanged(string text)
        {
            IPAddress address;
            if (!string.IsNullOrEmpty(text) && IPAddress.TryParse(text, out address))
            {
                OnProxyStateChanged?.Invoke(true, address);
            }
            else
            {
                OnProxyStateChanged?.Invoke(false, IPAddress.None);
            }
        }

        private void DebugPanelOnAdsButtonClicked()
        {
            OnAdsButtonClicked?.Invoke();
        }

        private void DebugPanelOnResetButtonClicked()
        {
            OnResetButtonClicked?.Invoke();
        }
        
        private void DebugPanelOnCoinsButtonClicked()
        {
            OnCoinsButtonClicked?.Invoke();
        }
        
        private void DebugPanelOnEnergyButtonClicked()
        {
            OnEnergyButtonClicked?.Invoke();
        }
        
        private void DebugPanelOnVipButtonClicked()
        {
            OnVipButtonClicked?.Invoke();
        }

        private void DebugPanelOnExpButtonClicked()
        {
            OnExpButtonClicked?.Invoke();
        }

        private void DebugPanelOnDebugButtonClicked()
        {
            OnDebugButtonClicked?.Invoke();
        }

        /// <summary>
        /// The finish-layer button raises OnFillLayerButtonClicked.
        /// </summary>
        private void OnFinishLayerClick()
        {
            OnFillLayerButtonClicked?.Invoke();
        }

        private void OnSkipTutorialClick()
        {
            OnSkipTutorialCLicked?.Invoke();
        }

        private void DebugPanelOnCheatButtonClicked()
        {
            OnCheatButtonClicked?.Invoke();
        }
        
        /// <summary>
        /// Hiding also closes the inner panel, so the next show starts collapsed. Showing leaves
        /// the panel's state as it was.
        /// </summary>
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);

            if (!isActive)
            {
                // This branch only runs when isActive is false, so it always closes the panel.
                SetPanelActive(isActive);
            }
        }

        /// <summary>
        /// This affects only the inner panel. Opening it while the view's own object is inactive
        /// leaves it unseen until SetActive(true) is called.
        /// </summary>
        public void SetPanelActive(bool isActive)
        {
            _panel.SetActive(isActive);
        }
    }
}
