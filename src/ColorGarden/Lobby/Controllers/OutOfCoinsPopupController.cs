/*
 * Runs the out-of-coins popup with a fade and open/close sounds. The submit button completes with
 * Submitted true and the close button with false. The ad button plays a rewarded video through
 * AdRewardShowController. If the video rewards, the popup is hidden and a collect popup is shown.
 * If that is submitted, coins are credited, the view is counted against the daily limit, and coin
 * particles fly from the collect point to the top-panel counter, updating it on each arrival. The
 * ad path always ends with Submitted false. OnStart copies the reward settings from the last
 * unlocked map.
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI.GameTopPanel;
using Infra.AtoB;
using UnityEngine;
using Infra.Controllers.Core;
using Game.Scripts.Game.RVSystem;
using Game.Scripts.Data;
using Game.Scripts.Game.Popups;
using Assets.Scripts;
using System.Threading.Tasks;
using ColorGarden.VideoReward;
using Assets;
using Infra.AudioManager;
using Zenject;
using ColorGarden.Initialization.Service.Analyticks;
using static ColorGarden.Lobby.Views.Popups.IPopup;

namespace ColorGarden.Lobby.Controllers
{
    public class OutOfCoinsPopupController : ControllerWithResultBase<PopupControllerResult>
    {
        #region Inject

        private readonly IOutOfCoinsPopup _outOfCoinsPopup;
        private readonly IPopupManager _popupManager;
        private readonly ITopPanelView _topPanelView;
        private readonly GameResourcesConfig _resourcesConfig;
        private readonly AtoBConfiguration _atoBConfiguration;
        private readonly IGameManager _gameManager;
        private CoinsVideoReward _coinsVideoReward;
        private readonly IAudioManager _audioManager;
        private readonly IAnalyticsService _analyticsService;

        #endregion

        private PurchasedAnimationInfo _currentRewardInfo;

        /// <summary>
        /// Read through the GameLogic singleton on every access, so it follows whichever map is
        /// last unlocked at that moment.
        /// </summary>
        private CoinsRVSystem CoinsRvSystem => GameLogic.instance.GameModel.LastUnlockedMapData.CoinsRvSystem;

        private string LastUnlockedMapID => GameLogic.instance.GameModel.LastUnlockedMapDescription.id;

        private string _triggeredBy;

        public OutOfCoinsPopupController(IOutOfCoinsPopup outOfCoinsPopup, IPopupManager popupManager,
            ITopPanelView topPanelView, GameResourcesConfig resourcesConfig, AtoBConfiguration atoBConfiguration, CoinsVideoReward coinsVideoReward, ControllerFactory controllerFactory,
            IGameManager gameManager, IAudioManager audioManager, IAnalyticsService analyticsService) : base(controllerFactory)
        {
            _outOfCoinsPopup = outOfCoinsPopup;
            _popupManager = popupManager;
            _topPanelView = topPanelView;
            _resourcesConfig = resourcesConfig;
            _atoBConfiguration = atoBConfiguration;
            _coinsVideoReward = coinsVideoReward;
            _audioManager = audioManager;
            _analyticsService = analyticsService;
            _gameManager = gameManager;
        }

        protected override void SetArg(object arg)
        {
            // The argument is the trigger label sent with the popup-opened analytics event.
            // Anything that is not a string gives null.
            _triggeredBy = arg as string;
        }

        protected override void AddEventHandlers()
        {
            _outOfCoinsPopup.Submitted += OutOfCoinsOnSubmitButtonClicked;
            _outOfCoinsPopup.Closed += OutOfCoinsOnCloseButtonClicked;
            _outOfCoinsPopup.AdRewardSubmitted += OutOfCoinsPopupOnAdRewardSubmitted;
        }

        protected override void RemoveEventHandlers()
        {
            _outOfCoinsPopup.Submitted -= OutOfCoinsOnSubmitButtonClicked;
            _outOfCoinsPopup.Closed -= OutOfCoinsOnCloseButtonClicked;
            _outOfCoinsPopup.AdRewardSubmitted -= OutOfCoinsPopupOnAdRewardSubmitted;
        }

        protected override void OnStart()
        {
            // The reward amount and the daily play limit come from the last unlocked map before
            // the popup shows. HandleRewardVideoLimits later checks against this limit.
            _coinsVideoReward.RewardValue = CoinsRvSystem.CoinsRVAmount;
            _coinsVideoReward.PlayCountPerDate = CoinsRvSystem.CoinsRVLimitPerDay;
            
            ShowFadeAndPopup(true);
            _audioManager.StopSounds("Popup", true);
            _audioManager.PlaySound("PopupOpen", "Popup", PlayType.Single);
        }

        protected override void OnStop()
        {
            ShowFadeAndPopup(false);
            _audioManager.StopSounds("Popup", true);
            _audioManager.PlaySound("PopupClose", "Popup", PlayType.Single);
        }
        
        /// <summary>
        /// The popup and the shared fade are toggled together. Opening sends an analytics event
        /// with the trigger label, and closing sends a closed event.
        /// </summary>
        private void ShowFadeAndPopup(bool isShown)
        {
            _outOfCoinsPopup.SetActive(isShown);
            _popupManager.SetFadeActive(isShown);
            
            if (isShown)
            {
                _analyticsService.SendPopupOpenedEvent(_triggeredBy, true);
            }
            else
            {
                _analyticsService.SendPopupClosedEvent();
            }
        }

        private void OutOfCoinsOnSubmitButtonClicked()
        {
            Complete(new PopupControllerResult(this, true));
        }

        private void OutOfCoinsOnCloseButtonClicked()
        {
            Complete(new PopupControllerResult(this, false));
        }

        /// <summary>
        /// The ad request's RewardValue comes from _coinsVideoReward.Result.CoinsRewardValue.
        /// Crediting, the collect popup and the particle total use _coinsVideoReward.RewardValue.
        /// </summary>
        private async void OutOfCoinsPopupOnAdRewardSubmitted()
        {
            var isRewardState = await CreateAndAddController<AdRewardShowController, bool>(new AdRewardShowArgs
            {
                RewardTrigger = AdRewardTrigger.OutOfCoins,
                RewardType = AdRewardType.Coins,
                RewardValue = (long)_coinsVideoReward.Result.CoinsRewardValue,
                VideoReward = _coinsVideoReward
            });

            if (isRewardState.IsCompleted && isRewardState.Result)
            {
                // Only the popup is hidden here, so the fade stays behind the collect popup. It is
                // turned off after a submit, or by OnStop otherwise.
                _outOfCoinsPopup.SetActive(false);
                var controllerResult =
                    await CreateAndAddController<CollectCoinsFromRVPopupController, RVPopupControllerResult>(
                        _coinsVideoReward.RewardValue);

                if (controllerResult.IsCompleted && controllerResult.Result.Submitted)
                {
                    _popupManager.SetFadeActive(false);
                    
                    // ParticlesCount sets both how many coins fly and how finely the counter steps
                    // toward the new balance.
                    _currentRewardInfo = new PurchasedAnimationInfo
                    {
                        CurrentPurchaseType = RewardType.Coin,
                        RewardAmount = (long)_coinsVideoReward.RewardValue,
                        ParticlesCount = 7
                    };

                    // Coins are credited before the flight starts. The per-particle updates then
                    // show the credited balance minus the share still in flight.
                    AddReward(_coinsVideoReward.RewardValue);
                    HandleRewardVideoLimits(_coinsVideoReward.PlayCountPerDate);
                    // Awaiting the flight means the controller completes only after AtoBController
                    // finishes.
                    await SendCoinsToFlyAsync(controllerResult.Result.Point, _topPanelView.CoinsBesierPoint);
                }
            }
            // Every path of the ad flow reaches this line, including a rewarded and collected one,
            // so the result is always not submitted.
            Complete(new PopupControllerResult(this, false));
        }

        private async Task SendCoinsToFlyAsync(BesierPointInput from, BesierPointInput to)
        {
            var atoBData = new AtoBDataExtended
            {
                segment = AtoBUtiles.CalculateSegment(from, to, Camera.main),
                count = _currentRewardInfo.ParticlesCount,
                movingObject = _atoBConfiguration.Prefabs.CoinMovingObject,
                motionData = _atoBConfiguration.MotionPreset.Data,
                onCompleteItem = OnOnePeaceOfRewardReachTarget,
                onCompleteAllItems = OnAtoBCompleted
            };
            await CreateAndAddController<AtoBController, ControllerResultBase>(atoBData);
        }

        /// <summary>
        /// Increments the per-map video counter. Once it reaches the limit, the next allowed date
        /// is set RVRespawnTimeHours ahead. Example: with limit 3, a counter at 2 becomes 3, which
        /// is not below 3, so the date is set. A counter at 0 becomes 1 and the method returns.
        /// </summary>
        private void HandleRewardVideoLimits(int playCountPerDate)
        {
            var rewardCount = GameManager.instance.GetCoinsRVCounter(LastUnlockedMapID);

            rewardCount++;
            GameManager.instance.UpdateCoinsRVCounter(rewardCount, LastUnlockedMapID);

            if (rewardCount < playCountPerDate)
            {
                return;
            }

            GameManager.instance.UpdateNextCoinsRVDate(
                System.DateTime.Now.AddHours(_resourcesConfig.RVRespawnTimeHours),
                LastUnlockedMapID);
        }

        /// <summary>
        /// After all particles arrive, the counter shows the full paid-coin balance.
        /// </summary>
        private void OnAtoBCompleted()
        {
            _topPanelView.UpdateCoinsAmount(_gameManager.GetPaidCoins().Amount);
        }

        /// <summary>
        /// Counts one more arrival. The counter then shows the credited balance minus the reward
        /// share of the particles still in flight.
        /// </summary>
        private void OnOnePeaceOfRewardReachTarget()
        {
            _currentRewardInfo.ReachedRewardsCount++;
            double current = 0;

            if (_currentRewardInfo.ParticlesCount !=
                _currentRewardInfo.ReachedRewardsCount)
            {
                // With 7 particles and a reward of 70, after the first arrival current is 70 * 6 /
                // 7 = 60, after each next one 10 less; after the last it stays 0 so the full
                // balance shows.
                current = _currentRewardInfo.RewardAmount *
                          (_currentRewardInfo.ParticlesCount -
                           _currentRewardInfo.ReachedRewardsCount) /
                          _currentRewardInfo.ParticlesCount;
            }

            var newValue = _gameManager.GetPaidCoins().Amount - current;
            _topPanelView.UpdateCoinsAmountView(newValue);
        }
        
        private void AddReward(float coinsReward)
        {
            GameManager.instance.RewardCoinsAmount(coinsReward);
        }
    }
}
