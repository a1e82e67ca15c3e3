/*
 * Opens the purchase store, choosing the VIP or the regular store by the user's VIP state. While
 * the store is open it hides the top panel and marks the bottom store button active, and it
 * restores both on stop. The controller completes when the opened store reports that it has
 * closed, and a completed VIP purchase closes that store. Open and close events go to analytics,
 * tagged with the start argument and the store type.
 */
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.BottomPanel;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.AudioManager;
using Infra.Controllers.Core;
using Zenject;

namespace ColorGarden.Lobby.Controllers
{
    public class PaymentPageController : ControllerWithResultBase
    {
        private readonly IGameManager _gameManager;
        private readonly IPurchaseStoreUI _purchaseStore;
        private readonly IPurchaseStoreUI _purchaseVipStore;
        private readonly IViewAudioManager _viewAudioManager;
        private readonly IAnalyticsService _analyticsService;
        private readonly ITopPanelView _topPanelView;
        private readonly IBottomPanelView _bottomPanelView;
        private readonly IUserModel _userModel;
        /// <summary>
        /// Holds the start argument if it is a string, else null, and is sent with both the open
        /// and the close analytics event.
        /// </summary>
        private string _triggeredBy;
        /// <summary>
        /// The store instance actually opened in OnStart; it is unset before that runs.
        /// </summary>
        private IPurchaseStoreUI _openedStore;
        
        /// <summary>
        /// Re-evaluated on every access. If the VIP state changes while the store is open, it points
        /// at a different store than the one opened, so closing and unsubscribing use _openedStore.
        /// </summary>
        private IPurchaseStoreUI PurchaseStore => _userModel.IsVIPSubscribed 
            ? _purchaseVipStore : _purchaseStore;

        public PaymentPageController(IGameManager gameManager,
            [Inject(Id = "PurchaseStore")] IPurchaseStoreUI purchaseStore,
            [Inject(Id = "PurchaseVIPStore")] IPurchaseStoreUI purchaseVipStore,
            IUserModel userModel,
            IViewAudioManager viewAudioManager,
            IAnalyticsService analyticsService,
            ITopPanelView topPanelView,
            ControllerFactory controllerFactory,
            IBottomPanelView bottomPanelView) : base(controllerFactory)
        {
            _gameManager = gameManager;
            _purchaseStore = purchaseStore;
            _purchaseVipStore = purchaseVipStore;
            _userModel = userModel;
            _viewAudioManager = viewAudioManager;
            _analyticsService = analyticsService;
            _topPanelView = topPanelView;
            _bottomPanelView = bottomPanelView;
        }

        protected override void SetArg(object arg)
        {
            _triggeredBy = arg as string;
        }

        protected override void OnStart()
        {
            // The audio manager is assigned before Open is called on the same store.
            PurchaseStore.ViewAudioManager = _viewAudioManager;
            PurchaseStore.Open();
            // Captured right after opening, so later steps refer to this instance and not to a
            // fresh read of PurchaseStore.
            _openedStore = PurchaseStore;
            _analyticsService.SendPurchaseStorePopupEvent(AnalyticsPurchaseStorePopupAction.Open,
                _userModel.IsVIPSubscribed ? PurchaseStoreType.VipStore : PurchaseStoreType.RegularStore,
                _triggeredBy);
            _topPanelView.SetActive(false);
            _bottomPanelView.StoreButton.IsActivated = true;
        }

        protected override void OnStop()
        {
            _topPanelView.SetActive(true);
            _bottomPanelView.StoreButton.IsActivated = false;
            // Panels are restored before the base stop logic runs.
            base.OnStop();
        }

        protected override void AddEventHandlers()
        {
            // Subscribes to whichever store PurchaseStore points at when this runs, while the
            // matching unsubscribe goes through _openedStore.
            PurchaseStore.Closed += PurchaseStoreOnClosed;
            _gameManager.VipPurchaseCompleted += GameManagerOnVipPurchaseCompleted;
        }

        protected override void RemoveEventHandlers()
        {
            // Unsubscribes from the store opened (the one subscribed to), even if a VIP change now
            // points PurchaseStore at the other.
            _openedStore.Closed -= PurchaseStoreOnClosed;
            _gameManager.VipPurchaseCompleted -= GameManagerOnVipPurchaseCompleted;
        }

        private void GameManagerOnVipPurchaseCompleted()
        {
            // Closes the opened store instead of re-reading PurchaseStore, whose choice can change
            // once the purchase updates the VIP state.
            _openedStore.Close();
        }

        private void PurchaseStoreOnClosed()
        {
            // Store type reflects the VIP flag at close time, so after a VIP purchase this event
            // names the VIP store even if the regular one was opened.
            _analyticsService.SendPurchaseStorePopupEvent(AnalyticsPurchaseStorePopupAction.Close,
                _userModel.IsVIPSubscribed ? PurchaseStoreType.VipStore : PurchaseStoreType.RegularStore,
                _triggeredBy);
            Complete(new ControllerResultBase(this));
        }
    }
}
