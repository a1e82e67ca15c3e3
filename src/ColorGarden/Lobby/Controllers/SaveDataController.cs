/*
 * Saves user progress whenever a product is bought in either store or a VIP purchase completes.
 * The controller does nothing on start and works only through its event subscriptions. Each save
 * first writes the game model's user data, then sends the progression to the user data service
 * with the controller's stop token.
 */
using ColorGarden.Player;
using Game.Scripts.Model;
using Infra.Controllers.Core;
using Zenject;

namespace ColorGarden.Lobby.Controllers
{
    public class SaveDataController : ControllerBase
    {
        private readonly IGameManager _gameManager;
        private readonly IGameModel _gameModel;
        private readonly IUserDataService _userDataService;
        private readonly IPurchaseStoreUI _purchaseStore;
        private readonly IPurchaseStoreUI _purchaseVipStore;
        private readonly IUserModel _userModel;

        public SaveDataController(IGameManager gameManager,
            IGameModel gameModel,
            IUserDataService userDataService,
            IUserModel userModel,
            [Inject(Id = "PurchaseStore")] IPurchaseStoreUI purchaseStore,
            [Inject(Id = "PurchaseVIPStore")] IPurchaseStoreUI purchaseVipStore,
            ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _gameManager = gameManager;
            _gameModel = gameModel;
            _userDataService = userDataService;
            _purchaseStore = purchaseStore;
            _purchaseVipStore = purchaseVipStore;
            _userModel = userModel;
        }

        protected override void OnStart()
        {
        }

        protected override void AddEventHandlers()
        {
            // Both stores, so a purchase is saved whichever store the VIP state opens later.
            _purchaseStore.Purchased += OnProductPurchased;
            _purchaseVipStore.Purchased += OnProductPurchased;
            _gameManager.VipPurchaseCompleted += GameManagerOnVipPurchaseCompleted;
        }

        protected override void RemoveEventHandlers()
        {
            _purchaseStore.Purchased -= OnProductPurchased;
            _purchaseVipStore.Purchased -= OnProductPurchased;
            _gameManager.VipPurchaseCompleted -= GameManagerOnVipPurchaseCompleted;
        }

        private void GameManagerOnVipPurchaseCompleted()
        {
            SavePurchasedData();
        }

        /// <summary>
        /// Reward type and amount are ignored; any purchase triggers the same full save.
        /// </summary>
        private void OnProductPurchased(RewardType type, long amount)
        {
            SavePurchasedData();
        }

        /// <summary>
        /// Each event starts its own fire-and-forget save, so two quick purchases start two saves
        /// that are not serialized against each other.
        /// </summary>
        private async void SavePurchasedData()
        {
            _gameModel.SaveUserData();
            // Passes the controller's stop token along with the progression.
            await _userDataService.SaveUserData(_gameModel.UserProgression, StopToken);
        }
    }
}
