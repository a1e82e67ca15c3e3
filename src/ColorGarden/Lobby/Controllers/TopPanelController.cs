/*
 * Drives the lobby's top bar, keeping energy, paid coins, their refill and harvest timers, and
 * stars in step with the game model, and saving progression when they change. On start it sets the
 * VIP-dependent caps, settles offline gains, seeds the online timers, refreshes the views and
 * starts the block-box, coins and optional debug child controllers. Afterwards it reacts to
 * events: each view update tick advances the online economy timers, whose tick and reward
 * callbacks write coins or energy back into the model. Game manager events resync or upgrade
 * resources, and store purchases play a particle flight whose callbacks count the shown total up.
 */
using System;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using ColorGarden.BottomPanel;
using ColorGarden.Communication;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using Game.Scripts.Game.Popups;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.AtoB;
using Infra.AudioManager;
using Infra.Controllers.Core;
using Infra.Core;
using Infra.Utils;
using UnityEngine;
using Zenject;

namespace ColorGarden.Lobby.Controllers
{
    public class TopPanelController : ControllerBase
    {
        /// <summary>
        /// Coin purchases always fly this many particles; energy purchases fly one per unit, up to
        /// this many.
        /// </summary>
        private const int MAXIMUM_REWARD_PARTICLES = 20;

        private readonly ITopPanelView _topPanelView;
        private readonly IUserModel _userModel;
        private readonly IOnlineEconomyModel _onlineEconomyModel;
        private readonly IOfflineEconomyModel _offlineEconomyModel;
        private readonly IGameModel _gameModel;
        private readonly ICoinsView _coinsView;
        private readonly IBlockBoxView _blockBoxView;
        private readonly IGameManager _gameManager;
        private readonly IPurchaseStoreUI _purchaseStore;
        private readonly IPurchaseStoreUI _purchaseVipStore;
        private readonly GameResourcesConfig _gameResourcesConfig;
        private readonly VipSubscriptionConfig _vipSubscriptionConfig;
        private readonly IViewAudioManager _viewAudioManager;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Supplies the particle prefabs used for the purchase flight animations.
        /// </summary>
        private AtoBConfiguration _atoBConfiguration;
        /// <summary>
        /// State of the latest purchase animation; the per-particle and completion callbacks read
        /// this field, so a new purchase replaces what they see.
        /// </summary>
        private PurchasedAnimationInfo _currentPurchasedInfo;

        /// <summary>
        /// True once the stored energy reaches the cap set in InitializeGameResourcesConfigs; while
        /// true the refill timer is neither advanced nor shown.
        /// </summary>
        private bool IsEnergyEqualOrMoreThenCap => _gameModel.UserProgression.GameWealth.BlockEnergy.Amount >= MaxEnergyAmount;
        /// <summary>
        /// The stored accumulation date is used as the moment the next harvest becomes collectable,
        /// since reward handling sets it to now plus the harvest period; the bonus is ready once
        /// that moment has passed, or on the first launch whatever the date.
        /// </summary>
        public bool IsCoinsBonusReadyToCollect => _gameModel.UserProgression.GameWealth.PaidCoins.LastAccumulationCoinsDate <= DateTime.Now || PlayerProgression.FirstLaunch;
        public int MaxEnergyAmount => _gameModel.MaxEnergyAmount;
        public int EnergyPerDuration => _gameModel.EnergyPerDuration;

        public TopPanelController(
            ITopPanelView topPanelView, 
            IOnlineEconomyModel onlineEconomyModel,
            IOfflineEconomyModel offlineEconomyModel,
            IGameModel gameModel,
            ICoinsView coinsView, 
            IBlockBoxView blockBoxView,
            IGameManager gameManager, 
            [Inject(Id = "PurchaseStore")] IPurchaseStoreUI purchaseStore,
            [Inject(Id = "PurchaseVIPStore")] IPurchaseStoreUI purchaseVipStore, 
            GameResourcesConfig gameResourcesConfig,
            VipSubscriptionConfig vipSubscriptionConfig,
            AtoBConfiguration atoBConfiguration,
            ControllerFactory controllerFactory, 
            IUserModel userModel,
            IViewAudioManager viewAudioManager,
            IAnalyticsService analyticsService) : base(controllerFactory)
        {
            _topPanelView = topPanelView;
            _onlineEconomyModel = onlineEconomyModel;
            _offlineEconomyModel = offlineEconomyModel;
            _gameModel = gameModel;
            _coinsView = coinsView;
            _blockBoxView = blockBoxView;
            _gameManager = gameManager;
            _purchaseStore = purchaseStore;
            _purchaseVipStore = purchaseVipStore;
            _gameResourcesConfig = gameResourcesConfig;
            _vipSubscriptionConfig = vipSubscriptionConfig;
            _viewAudioManager = viewAudioManager;
            _analyticsService = analyticsService;

            _atoBConfiguration = atoBConfiguration;
            _gameManager = gameManager;
            _purchaseStore = purchaseStore;
            _purchaseVipStore = purchaseVipStore;
            _userModel = userModel;
        }

        /// <summary>
        /// Caps must be set before the first view refresh, because the full-energy check compares
        /// against MaxEnergyAmount; offline gains are settled inside InitializeEconomy before the
        /// online timers are seeded from the saved dates.
        /// </summary>
        protected override void OnStart()
        {
            InitializeGameResourcesConfigs();
            InitializeEconomy();
            InitNewUserSetup();
            UpdateResourcesView();

            _topPanelView.ViewAudioManager = _viewAudioManager;
            _topPanelView.SetActive(true);
            CreateAndStart<TopPanelBlockBoxController>();
            CreateAndStart<TopPanelCoinsController>();
            
            // The debug panel starts only when a configuration instance exists and debug mode is
            // on.
            if (GameConfiguration.instance != null && GameConfiguration.DebugMode)
            {
                CreateAndStart<DebugPanelController>();
            }
        }

        protected override void OnStop()
        {
            _topPanelView.SetActive(false);
        }

        /// <summary>
        /// Consumes CollectHarvestEvent by opening the harvest popup and returning true; every
        /// other event goes to the base handler.
        /// </summary>
        protected override bool HandleEvent(object e)
        {
            switch (e)
            {
                case CollectHarvestEvent _:
                    CollectHarvest();
                    return true;
            }
 
            return base.HandleEvent(e);
        }


        protected override void AddEventHandlers()
        {
            // Both stores, so purchases animate whichever store the VIP state opens, and a VIP
            // change before the stop leaves no handler behind.
            _purchaseStore.Purchased += OnPurchaseStoreProductPurchased;
            _purchaseVipStore.Purchased += OnPurchaseStoreProductPurchased;
            _userModel.StarsChanged += UserModelOnStarsChanged;
            _gameManager.DoSyncEconomy += GameManagerOnDoSyncEconomy;
            _gameManager.DoAddStars += GameManagerOnDoAddStars;
            _gameManager.UpgradeGameResources += GameManagerOnUpgradeGameResources;
            _gameManager.ResetBoost += GameManagerOnResetBoost;
            // Energy amount changes go straight to analytics without passing through this
            // controller.
            _gameManager.UpdatedEnergyAmount += _analyticsService.SendEnergyUpdateEvent;

            _topPanelView.DoUpdateEnergy += TopPanelViewOnDoUpdateEnergy;
            _topPanelView.DoUpdate += TopPanelViewOnDoUpdate;

            _onlineEconomyModel.RewardCoins += OnlineEconomyModelOnCoinsRewarded;
            _onlineEconomyModel.RewardEnergy += OnlineEconomyModelOnEnergyRewarded;
            _onlineEconomyModel.EnergyTimerTick += OnlineEconomyModelOnEnergyTimerTick;
            _onlineEconomyModel.HarvestingTimerTick += OnlineEconomyModelOnHarvestingTimerTick;
        }

        protected override void RemoveEventHandlers()
        {
            _purchaseStore.Purchased -= OnPurchaseStoreProductPurchased;
            _purchaseVipStore.Purchased -= OnPurchaseStoreProductPurchased;
            _userModel.StarsChanged -= UserModelOnStarsChanged;
            _gameManager.DoSyncEconomy -= GameManagerOnDoSyncEconomy;
            _gameManager.DoAddStars -= GameManagerOnDoAddStars;
            _gameManager.UpgradeGameResources -= GameManagerOnUpgradeGameResources;
            _gameManager.ResetBoost -= GameManagerOnResetBoost;
            _gameManager.UpdatedEnergyAmount -= _analyticsService.SendEnergyUpdateEvent;

            _topPanelView.DoUpdateEnergy -= TopPanelViewOnDoUpdateEnergy;
            _topPanelView.DoUpdate -= TopPanelViewOnDoUpdate;

            _onlineEconomyModel.RewardCoins -= OnlineEconomyModelOnCoinsRewarded;
            _onlineEconomyModel.RewardEnergy -= OnlineEconomyModelOnEnergyRewarded;
            _onlineEconomyModel.EnergyTimerTick -= OnlineEconomyModelOnEnergyTimerTick;
            _onlineEconomyModel.HarvestingTimerTick -= OnlineEconomyModelOnHarvestingTimerTick;
        }


        private void TopPanelViewOnDoUpdateEnergy(int energyAmount, BlockEnergyType blockEnergyType, string triggeredBy)
        {
            UpdateEnergyAmount(energyAmount, blockEnergyType, triggeredBy);
           
        }

        /// <summary>
        /// Picks particle count and prefab by reward type, then starts an AtoBController whose
        /// callbacks move the shown counters. Example: an energy purchase of 7 flies 7 particles,
        /// one of 50 flies 20. Any other reward type keeps the default count of 15 and a null
        /// prefab.
        /// </summary>
        private async void OnPurchaseStoreProductPurchased(RewardType type, long amount)
        {
            GameObject prefab = null;
            _currentPurchasedInfo = new PurchasedAnimationInfo();
            
            _currentPurchasedInfo.CurrentPurchaseType = type;
            _currentPurchasedInfo.RewardAmount = amount;
            switch (_currentPurchasedInfo.CurrentPurchaseType)
            {
                case RewardType.Coin:
                    _currentPurchasedInfo.ParticlesCount = MAXIMUM_REWARD_PARTICLES;
                    prefab = _atoBConfiguration.Prefabs.CoinMovingObject;
                    break;
                case RewardType.Energy:
                    _currentPurchasedInfo.ParticlesCount = amount > MAXIMUM_REWARD_PARTICLES ? MAXIMUM_REWARD_PARTICLES : (int) amount;
                    prefab = _atoBConfiguration.Prefabs.PackMovingObject;
                    break;
            }

            var data = _topPanelView.PrepareDataToAnimate(prefab, _currentPurchasedInfo.ParticlesCount, _currentPurchasedInfo.CurrentPurchaseType);
            data.onCompleteItem = OnOnePeaceOfRewardReachTarget;
            data.onCompleteAllItems = OnAtoBCompleted;

            // The awaited result is not used; the shown counts change only through the callbacks
            // attached above.
            await this.CreateAndAddController<AtoBController, ControllerResultBase>(data);
        }


        /// <summary>
        /// Runs after the last particle lands and shows the final stored total for the purchased
        /// type.
        /// </summary>
        private void OnAtoBCompleted()
        {
            switch (_currentPurchasedInfo.CurrentPurchaseType)
            {
                case RewardType.Coin:
                    AddCoins();
                    break;
                case RewardType.Energy:
                    AddEnergy();
                    break;
            }
        }

        /// <summary>
        /// Shows an intermediate total: stored amount minus the reward plus the reward divided by
        /// the particles still in flight. Example with 20 coin particles, reward 1000 and stored
        /// 5000: after the first particle 19 remain and the view shows 4000 + 1000/19 = 4052
        /// (integer division); after the nineteenth it shows 5000. When none remain nothing is
        /// shown here and OnAtoBCompleted sets the final value.
        /// </summary>
        private void OnOnePeaceOfRewardReachTarget()
        {
            _currentPurchasedInfo.ReachedRewardsCount++;

            var walletsBehindReceived = _currentPurchasedInfo.ParticlesCount - _currentPurchasedInfo.ReachedRewardsCount;
            switch (_currentPurchasedInfo.CurrentPurchaseType)
            {
                case RewardType.Coin:
                    if (walletsBehindReceived > 0)
                    {
                        UpdateCoinsAmountView(_gameManager.GetPaidCoins().Amount - _currentPurchasedInfo.RewardAmount + _currentPurchasedInfo.RewardAmount / walletsBehindReceived);
                    }
                    break;
                case RewardType.Energy:
                    if (walletsBehindReceived > 0)
                    {
                        // The reward is cast to int before dividing, so the energy value also uses
                        // integer division.
                        UpdateEnergyView(_gameManager.GetBlockEnergy().Amount - (int) _currentPurchasedInfo.RewardAmount + (int) _currentPurchasedInfo.RewardAmount / walletsBehindReceived);
                    }
                    break;
            }
        }
        
        private void AddCoins()
        {
            _topPanelView.UpdateCoinsAmount(_gameManager.GetPaidCoins().Amount);
        }

        private void AddEnergy()
        {
            UpdateEnergyView(_gameManager.GetBlockEnergy().Amount);
        }
        
        private void UserModelOnStarsChanged()
        {
            SetStars(_userModel.StarsCollected);
        }
        
        /// <summary>
        /// Offline gains are settled first, then the online harvest and energy timers are reseeded
        /// from the saved dates so they continue from the updated progression.
        /// </summary>
        private void GameManagerOnDoSyncEconomy()
        {
            _offlineEconomyModel.CalculateAddedOfflineGameResources();
            _onlineEconomyModel.SetHarvestingUpdateDate(_gameModel.UserProgression.GameWealth.PaidCoins.LastAccumulationCoinsDate);
            _onlineEconomyModel.SetEnergyUpdateDate(_gameModel.UserProgression.GameWealth.BlockEnergy.UpdateDate);
            UpdateResourcesView();
        }
        private void GameManagerOnDoAddStars(int starsAmount)
        {
            SetStars(starsAmount);
        }
        
        /// <summary>
        /// VIP energy is granted before the coin rate is recomputed.
        /// </summary>
        private void GameManagerOnUpgradeGameResources()
        {
            AddVipEnergyPacksInstantly();
            UpdateCoinsPerTimeData();
        }
        
        private void GameManagerOnResetBoost()
        {
            UpdateCoinsPerTimeData();
        }

        /// <summary>
        /// Called from the view with the frame delta: the energy refill timer runs only below the
        /// cap, the harvest timer always runs, and the ready-to-collect flag is refreshed on every
        /// call.
        /// </summary>
        private void TopPanelViewOnDoUpdate()
        {
            if (!IsEnergyEqualOrMoreThenCap)
            {
                _onlineEconomyModel.UpdateEnergy(Time.deltaTime);
            }

            _onlineEconomyModel.UpdateHarvesting(Time.deltaTime);
            _coinsView.SetReadyToCollect(IsCoinsBonusReadyToCollect);
                
        }

        /// <summary>
        /// The popup controller gets the string argument, and its result is not used.
        /// </summary>
        private async void CollectHarvest()
        {
            await this.CreateAndAddController<CollectHarvestingPopupController, ControllerResultBase>("CollectHarvest");
        }

        /// <summary>
        /// Offline gains are calculated before the online model is initialized from the saved
        /// harvest and energy dates.
        /// </summary>
        private void InitializeEconomy()
        {
            _offlineEconomyModel.CalculateAddedOfflineGameResources();
            _onlineEconomyModel.Inizialize(
                _gameModel.UserProgression.GameWealth.PaidCoins.LastAccumulationCoinsDate,
                _gameModel.UserProgression.GameWealth.BlockEnergy.UpdateDate);
            _onlineEconomyModel.SetEnergyUpdateDate(_gameModel.UserProgression.GameWealth.BlockEnergy.UpdateDate);
        }
        
        /// <summary>
        /// A negative remaining time is logged as an error and otherwise ignored; the countdown is
        /// shown only while the bonus is not yet ready.
        /// </summary>
        private void OnlineEconomyModelOnHarvestingTimerTick(TimeSpan timeToCollectCoins)
        {
            if (timeToCollectCoins.TotalSeconds < 0)
            {
                ModestTree.Log.Error("UpdateHarvestingTickTimer : " + TimeSpanUtil.GetFormattedTime(timeToCollectCoins));
                return;
            }

            if (!IsCoinsBonusReadyToCollect)
            {
                _coinsView.UpdateTimerView(timeToCollectCoins);
            }
        }
        
        private void OnlineEconomyModelOnEnergyTimerTick(TimeSpan timeToNextEnergy)
        {
            if (!IsEnergyEqualOrMoreThenCap)
            {
                _blockBoxView.UpdateNextEnergyTimer(timeToNextEnergy);
            }
        }
        
        /// <summary>
        /// Adds the harvested coins to the model, shows the new total and rate, then schedules the
        /// next harvest. Example: with a period of 4, the next ready time becomes now plus 4 hours,
        /// the timer view is pushed about 4 hours at once, progression is saved and the tiles' coin
        /// animation plays.
        /// </summary>
        private void OnlineEconomyModelOnCoinsRewarded(double rewardCoins)
        {          
            _gameModel.UserProgression.GameWealth.PaidCoins.Amount += rewardCoins;
            _coinsView.CoinAmount = _gameModel.UserProgression.GameWealth.PaidCoins.Amount;
            
            _coinsView.SetReadyToCollect(false);
            UpdateCoinsPerTimeData();

            // HarvestingCoinsUpdateUIPeriod is read as hours here.
            var nextUpHarvestingDate = DateTime.Now.AddHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);
            
            _gameModel.UserProgression.GameWealth.PaidCoins.LastAccumulationCoinsDate = nextUpHarvestingDate;

            _onlineEconomyModel.SetHarvestingUpdateDate(nextUpHarvestingDate);
            OnlineEconomyModelOnHarvestingTimerTick(nextUpHarvestingDate - DateTime.Now);
            _gameModel.SaveUserData();

            TileManager.instance.AnimateAllHarvestingCoins();
        }
        
        /// <summary>
        /// Clamps the new total between 0 and the cap. Example: 8 energy plus a reward of 5 with a
        /// cap of 10 stores 10, and since the cap is reached the timer is set to DateTime.MinValue;
        /// below the cap it restarts at now plus EnergyTimerPeriod hours.
        /// </summary>
        private void OnlineEconomyModelOnEnergyRewarded(int energy)
        {
            GameManager.instance.UpdateBlockEnergyAmount(Mathf.Clamp(GameManager.instance.GetBlockEnergy().Amount + energy, 0, MaxEnergyAmount), BlockEnergyType.Free, "FreeEconomy/PackagesByFreeTimerReward");
            GameManager.instance.UpdateBlockEnergyTimer(IsEnergyEqualOrMoreThenCap ? DateTime.MinValue : DateTime.Now.AddHours(_gameResourcesConfig.EnergyTimerPeriod));
            UpdateEnergyView();
        }
        
        /// <summary>
        /// VIP subscribers get both the energy cap and the energy per duration multiplied by
        /// VipEnergyPerDurationMultiplier. Example: a cap of 10 with a multiplier of 2 becomes 20;
        /// non-subscribers use the config values unchanged.
        /// </summary>
        private void InitializeGameResourcesConfigs()
        {
            _gameModel.MaxEnergyAmount = _userModel.IsVIPSubscribed
                ? _gameResourcesConfig.MaxEnergyAmount * _vipSubscriptionConfig.VipEnergyPerDurationMultiplier
                : _gameResourcesConfig.MaxEnergyAmount;

            _gameModel.EnergyPerDuration = _userModel.IsVIPSubscribed
                ? _gameResourcesConfig.EnergyRewardPerDuration * _vipSubscriptionConfig.VipEnergyPerDurationMultiplier
                : _gameResourcesConfig.EnergyRewardPerDuration;
        }

        /// <summary>
        /// Recomputes the coin rate from the online model, pushes it to both coin view fields,
        /// stores it in progression and saves; star changes, boost resets, upgrades, rewards and
        /// resource refreshes all route through here.
        /// </summary>
        private void UpdateCoinsPerTimeData()
        {
            var coinsPerMin = _onlineEconomyModel.CalculateRewardCoinsPerPeriod();
            _coinsView.CoinPerMin = coinsPerMin;
            _coinsView.SetReadyToCollectValue(coinsPerMin);
            _gameModel.UserProgression.GameWealth.PaidCoins.CoinsPerMin = coinsPerMin;
            _gameModel.SaveUserData();
        }
        
        /// <summary>
        /// Only on the first run: schedules the first harvest one period ahead, saves, and shows
        /// the configured starting coins on the top panel view.
        /// </summary>
        private void InitNewUserSetup()
        {
            if (!_gameModel.UserProgression.GameWealth.IsFirstRun())
            {
                return;
            }

            _gameModel.UserProgression.GameWealth.PaidCoins.LastAccumulationCoinsDate = DateTime.Now.AddHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);
            _gameModel.SaveUserData();
            
            _topPanelView.UpdateCoinsAmount(_gameResourcesConfig.StartCoinsForNewUsers);
        }
        
        /// <summary>
        /// Adds the VIP instant energy without clamping to the cap. Caps are recomputed only after
        /// UpdateEnergyAmount, so that call's view refresh compares against the previous cap while
        /// the check below uses the new one. At or above the new cap the view refresh clears the
        /// timer; otherwise the next refill is set one EnergyTimerPeriod in hours ahead, saved and
        /// passed to the online model.
        /// </summary>
        private void AddVipEnergyPacksInstantly()
        {
            var energyAmount = _gameModel.UserProgression.GameWealth.BlockEnergy.Amount + _vipSubscriptionConfig.EnergyInstantly;
            UpdateEnergyAmount(energyAmount, BlockEnergyType.Free, "Purchase/VipPackagesInstantly");
            InitializeGameResourcesConfigs();
            if (energyAmount >= MaxEnergyAmount)
            { 
                UpdateEnergyView();
                return;
            }

            _gameModel.UserProgression.GameWealth.BlockEnergy.UpdateDate = DateTime.Now.AddHours(_gameResourcesConfig.EnergyTimerPeriod);
            _gameModel.SaveUserData();
            _onlineEconomyModel.SetEnergyUpdateDate(GameManager.instance.GetBlockEnergy().UpdateDate);
        }
        
        private void UpdateCoinsAmountView(double coinsAmount)
        {
            _coinsView.CoinAmount = coinsAmount;
        }
        
        /// <summary>
        /// Shows the given amount, which may be an intermediate animation value, while the full
        /// check still reads the stored amount; at the cap it passes DateTime.MinValue to the
        /// GameManager instance rather than writing the model directly.
        /// </summary>
        private void UpdateEnergyView(int updatedEnergyAmount)
        {
             if (IsEnergyEqualOrMoreThenCap)
             {
                 _blockBoxView.TimeValue = "Full";
                 GameManager.instance.UpdateBlockEnergyTimer(DateTime.MinValue);
             }

             _blockBoxView.BlockEnergyAmount = updatedEnergyAmount;
        }

        /// <summary>
        /// At the cap it shows "Full", sets the stored update date to DateTime.MinValue and saves;
        /// in every case it shows the stored amount.
        /// </summary>
        private void UpdateEnergyView()
        {
            if (IsEnergyEqualOrMoreThenCap)
            {
                _blockBoxView.TimeValue = "Full";
                _gameModel.UserProgression.GameWealth.BlockEnergy.UpdateDate = DateTime.MinValue;
                _gameModel.SaveUserData();
            }

            _blockBoxView.BlockEnergyAmount = _gameModel.UserProgression.GameWealth.BlockEnergy.Amount;
        }

        private void UpdateResourcesView()
        {
            UpdateEnergyView();
            UpdateCoinsPerTimeData();
            _coinsView.CoinAmount = _gameModel.UserProgression.GameWealth.PaidCoins.Amount;
        }
        
        /// <summary>
        /// Writes the amount through the GameManager instance, then refreshes the view from the
        /// model.
        /// </summary>
        private void UpdateEnergyAmount(int updatedEnergyAmount, BlockEnergyType blockEnergyType, string triggeredBy)
        {
            GameManager.instance.UpdateBlockEnergyAmount(updatedEnergyAmount, blockEnergyType, triggeredBy);
            UpdateEnergyView();
        }

        /// <summary>
        /// The coin rate is recomputed after each star change.
        /// </summary>
        private void SetStars(int amount)
        {
            _topPanelView.SetStars(amount);
            UpdateCoinsPerTimeData();
        }
    }
    
    namespace Results
    {
        /// <summary>
        /// Per-purchase animation state; ParticlesCount keeps its default of 15 only for reward
        /// types other than coin and energy.
        /// </summary>
        public class PurchasedAnimationInfo
        {
            /// <summary>
            /// Incremented as each particle reaches its target.
            /// </summary>
            public int ReachedRewardsCount;
            public int ParticlesCount = 15;
            public RewardType CurrentPurchaseType;
            public long RewardAmount;
        }
    }
}
