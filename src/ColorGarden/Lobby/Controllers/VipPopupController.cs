/*
 * Runs the VIP subscription store popup. On start it fills in the terms and privacy links, shows
 * the popup, hides the currency bar, marks the VIP button active, sets the bottom gradient, plays
 * the open sound and logs the open to analytics. Either the view's close or a completed VIP
 * purchase reported by the game manager ends it, undoing those changes and completing with a plain
 * result. The trigger string given as argument tags both the open and close analytics events.
 */
using ColorGarden.BottomPanel;
using ColorGarden.Communication;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Views.Popups;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Game.Popups;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.AudioManager;
using Infra.Controllers.Core;
using Infra.Utils;
using UnityEngine;

namespace ColorGarden.Lobby.Controllers
{
    public class VipPopupController : ControllerWithResultBase
    {
        private readonly IVipPopupView _vipPopupView;
        private readonly IWorldNavigationBarView _worldNavigationBar;
        private readonly IBottomPanelView _bottomPanelView;
        private readonly ITopPanelView _topPanelView;
        private readonly IGameUIManager _gameUIManager;
        private readonly IGameManager _gameManager;
        private readonly IGameModel _gameModel;
        private readonly CommunicationSettings _communicationSettings;
        private readonly IViewAudioManager _viewAudioManager;
        private readonly IAnalyticsService _analyticsService;
        private readonly IAudioManager _audioManager;
        
        private string _triggeredBy;
        
        public VipPopupController(
            IVipPopupView vipPopupView,
            IWorldNavigationBarView worldNavigationBar,
            IBottomPanelView bottomPanelView,
            ITopPanelView topPanelView,
            IGameUIManager gameUIManager,
            IGameManager gameManager,
            IGameModel gameModel,
            ControllerFactory controllerFactory,
            CommunicationSettings communicationSettings,
            IViewAudioManager viewAudioManager,
            IAnalyticsService analyticsService,
            IAudioManager audioManager
        ) : base(controllerFactory)
        {
            _vipPopupView = vipPopupView;
            _worldNavigationBar = worldNavigationBar;
            _bottomPanelView = bottomPanelView;
            _topPanelView = topPanelView;
            _gameUIManager = gameUIManager;
            _gameManager = gameManager;
            _gameModel = gameModel;
            _communicationSettings = communicationSettings;
            _viewAudioManager = viewAudioManager;
            _analyticsService = analyticsService;
            _audioManager = audioManager;
        }

        protected override void SetArg(object arg)
        {
            // Direct cast: a non-string argument throws, while null passes through as a null
            // trigger.
            _triggeredBy = (string)arg;
        }
        
        protected override void OnStart()
        {
            // The links are set before the popup is shown.
            _vipPopupView.SetTermsUrl(_communicationSettings.TermsUrl);
            _vipPopupView.SetPrivacyPolicyUrl(_communicationSettings.PrivacyPolicyUrl);
            ShowPopup();
        }
        
        protected override void AddEventHandlers()
        {
            _vipPopupView.Closed += VipPopupOnClosed;
            // A finished VIP purchase closes the popup the same way the close button does.
            _gameManager.VipPurchaseCompleted += VipPopupOnClosed;
        }
        
        protected override void RemoveEventHandlers()
        {
            _vipPopupView.Closed -= VipPopupOnClosed;
            _gameManager.VipPurchaseCompleted -= VipPopupOnClosed;
        }

        /// <summary>
        /// The currency bar stays hidden and the VIP button stays marked until HidePopup reverses
        /// both.
        /// </summary>
        private void ShowPopup()
        { 
            _vipPopupView.ViewAudioManager = _viewAudioManager;
            _vipPopupView.SetActive(true);
            _topPanelView.ShowCurrencyBar(false);
            _bottomPanelView.VipButton.IsActivated = true;
            _gameUIManager.SetGradientBottomColor(_vipPopupView.Gradient);

            // Sounds on the Popup channel are stopped before the open sound plays on that channel.
            _audioManager.StopSounds("Popup");
            _audioManager.PlaySound("PopupOpen", "Popup");
            _analyticsService.SendPurchaseStorePopupEvent(
                AnalyticsPurchaseStorePopupAction.Open,
                PurchaseStoreType.SubscriptionStore,
                _triggeredBy);
        }

        private void HidePopup()
        {
            _vipPopupView.SetActive(false);
            _topPanelView.ShowCurrencyBar(true);
            _bottomPanelView.VipButton.IsActivated = false;
            // Once the currency bar is shown again, the top panel's locked-map handling runs.
            _topPanelView.HandleLockedMap();

            _audioManager.StopSounds("Popup");
            _audioManager.PlaySound("PopupClose", "Popup");
            _analyticsService.SendPurchaseStorePopupEvent(
                AnalyticsPurchaseStorePopupAction.Close,
                PurchaseStoreType.SubscriptionStore,
                _triggeredBy);
        }

        /// <summary>
        /// Hides before completing, so every change from ShowPopup is undone before the result
        /// reaches the caller.
        /// </summary>
        private void VipPopupOnClosed()
        {
            HidePopup();
            Complete(new ControllerResultBase(this));
        }
    }
}
