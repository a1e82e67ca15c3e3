/*
 * Runs the out-of-energy popup: on start it shows the popup with a fade, sound and analytics, and
 * on stop it hides it again; submit and close complete with true and false. The ad-reward path
 * chains two child controllers, an ad playback that must report success and then a collect popup.
 * Only after both succeed does it add energy in the game manager, advance the per-map daily video
 * counter, and fly a pack from the collect point to the top panel. The top panel's energy number
 * is refreshed when that flight completes, or in OnStop if _isAtoBStarted is still set when the
 * controller stops.
 */
using System;
using System.Threading.Tasks;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using ColorGarden.VideoReward;
using Game.Scripts.Data;
using Game.Scripts.Game.Popups;
using Game.Scripts.UI;
using Game.Scripts.UI.GameTopPanel;
using Infra.AudioManager;
using Infra.AtoB;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.Lobby.Controllers
{
    public class OutOfEnergyPopupController : ControllerWithResultBase<PopupControllerResult>
    {
        private readonly IOutOfEnergyPopup _outOfEnergyPopup;
        private readonly IPopupManager _popupManager;
        private readonly ITopPanelView _topPanelView;
        private readonly GameResourcesConfig _resourcesConfig;
        private readonly AtoBConfiguration _atoBConfiguration;
        private readonly EnergyVideoReward _energyVideoReward;
        private readonly IAnalyticsService _analyticsService;
        private readonly IAudioManager _audioManager;
        /// <summary>
        /// Holds the start argument if it is a string, otherwise null, and is sent as-is with the
        /// popup-opened analytics event.
        /// </summary>
        private string _triggeredBy;
        /// <summary>
        /// Set just before the pack flight starts. OnStop reads it so the energy display still gets
        /// refreshed if the flight has not finished, because OnAtoBCompleted would otherwise have
        /// done that.
        /// </summary>
        private bool _isAtoBStarted;

        /// <summary>
        /// Read from the game logic singleton on each access, so the counter and next-date calls
        /// use whichever map is last unlocked at that moment.
        /// </summary>
        private string LastUnlockedMapID => MonoSingleton<Assets.Scripts.GameLogic>.instance.GameModel.LastUnlockedMapDescription.id;

        public OutOfEnergyPopupController(IOutOfEnergyPopup outOfEnergyPopup, IPopupManager popupManager, ITopPanelView topPanelView, GameResourcesConfig resourcesConfig, AtoBConfiguration atoBConfiguration, EnergyVideoReward energyVideoReward, ControllerFactory controllerFactory, IAnalyticsService analyticsService, IAudioManager audioManager) : base(controllerFactory)
        {
            _outOfEnergyPopup = outOfEnergyPopup;
            _popupManager = popupManager;
            _topPanelView = topPanelView;
            _resourcesConfig = resourcesConfig;
            _atoBConfiguration = atoBConfiguration;
            _energyVideoReward = energyVideoReward;
            _analyticsService = analyticsService;
            _audioManager = audioManager;
        }

        protected override void SetArg(object arg)
        {
            _triggeredBy = arg as string;
        }

        protected override void OnStart()
        {
            // Copies reward size and daily limit from config into the shared video-reward object
            // before anything reads them, including PlayCountPerDate in the ad-reward path.
            _energyVideoReward.RewardValue = _resourcesConfig.AddEnergyPerRV;
            _energyVideoReward.PlayCountPerDate = _resourcesConfig.EnergyRVLimitPerDay;
            ShowFadeAndPopup(true);
            // Stops whatever is playing in the Popup category first, so the open sound does not
            // overlap an earlier popup's sound.
            _audioManager.StopSounds("Popup", true);
            _audioManager.PlaySound("PopupOpen", "Popup", PlayType.OneShot, false);
        }

        protected override void OnStop()
        {
            ShowFadeAndPopup(false);
            _audioManager.StopSounds("Popup", true);
            _audioManager.PlaySound("PopupClose", "Popup", PlayType.OneShot, false);
            if (_isAtoBStarted)
                AddReward();
        }

        protected override void AddEventHandlers()
        {
            _outOfEnergyPopup.Submitted += OutOfEnergyOnSubmitButtonClicked;
            _outOfEnergyPopup.Closed += OutOfEnergyOnCloseButtonClicked;
            _outOfEnergyPopup.AdRewardSubmitted += OutOfEnergyPopupOnAdRewardSubmitted;
        }
        
        protected override void RemoveEventHandlers()
        {
            _outOfEnergyPopup.Submitted -= OutOfEnergyOnSubmitButtonClicked;
            _outOfEnergyPopup.Closed -= OutOfEnergyOnCloseButtonClicked;
            _outOfEnergyPopup.AdRewardSubmitted -= OutOfEnergyPopupOnAdRewardSubmitted;
        }

        private void ShowFadeAndPopup(bool isShown)
        {
            _outOfEnergyPopup.SetActive(isShown);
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

        /// <summary>
        /// Whatever happens with the ad or the collect popup, this path ends with an unsubmitted
        /// result, so the parent never sees a submit from it.
        /// </summary>
        private async void OutOfEnergyPopupOnAdRewardSubmitted()
        {
            // The ad counts as watched only if its controller completed and returned true; a
            // cancelled or failed ad goes straight to the final Complete.
            var result = await this.CreateAndAddController<AdRewardShowController, bool>(new AdRewardShowArgs
            {
                RewardTrigger = AdRewardTrigger.OutOfEnergy,
                RewardType = AdRewardType.Energy,
                RewardValue = _energyVideoReward.Result.EnergyRewardValue,
                VideoReward = _energyVideoReward
            });

            if (result.IsCompleted && result.Result)
            {
                var rewardValue = _energyVideoReward.RewardValue;
                // Hides only the popup and leaves the fade on behind the collect popup; the fade
                // is turned off after that popup is submitted.
                _outOfEnergyPopup.SetActive(false);
                var rewardResult =
                    await this.CreateAndAddController<CollectEnergyFromRVPopupController, RVPopupControllerResult>(rewardValue);
            
                if (rewardResult.IsCompleted && rewardResult.Result.Submitted)
                {
                    _popupManager.SetFadeActive(false);
                    // Raises the stored balance now, but the top panel number is only updated by
                    // AddReward, so the display lags until the flight lands or the controller
                    // stops.
                    GameManager.instance.UpdateBlockEnergyAmount(
                        GameManager.instance.GetBlockEnergy().Amount + rewardValue, BlockEnergyType.Normal, "RV_Completed", false);
                    HandleRewardVideoLimits(_energyVideoReward.PlayCountPerDate);
                    // Awaited so that Complete below runs only after the flight has ended or the
                    // controller has been stopped.
                    await SendPacksToFlyAsync(rewardResult.Result.Point, _topPanelView.BlockBoxBesierPoint);
                }
            }
            Complete(new PopupControllerResult(this, false));
        }

        private async Task SendPacksToFlyAsync(BesierPointInput from, BesierPointInput to)
        {
            var atoBDataExtended =
                new AtoBDataExtended
                {
                    segment = AtoBUtiles.CalculateSegment(from, to, Camera.main, 5.0f),
                    count = 1,
                    movingObject = _atoBConfiguration.Prefabs.PackMovingObject,
                    motionData = _atoBConfiguration.MotionPreset.Data,
                    onCompleteAllItems = OnAtoBCompleted
                };
            _isAtoBStarted = true;
            var result = await this.CreateAndAddController<AtoBController, ControllerResultBase>(atoBDataExtended);
            // If a stop was requested the flag is cleared; otherwise it stays set only when the
            // flight did not complete.
            _isAtoBStarted = StopToken.IsCancellationRequested ? false : !result.IsCompleted;
        }

        private void OnAtoBCompleted()
        {
            AddReward();
        }

        private void AddReward()
        {
            // Shows the balance the game manager already holds rather than adding a value, so a
            // second call just shows the same number again.
            _topPanelView.UpdateEnergyAmount(GameManager.instance.GetBlockEnergy().Amount, BlockEnergyType.Normal, "RV_Completed");
        }

        private void HandleRewardVideoLimits(int playCountPerDate)
        {
            // Counts watched energy videos per last-unlocked map. With a limit of 3, counts 0 and
            // 1 become 1 and 2 and the method returns; count 2 becomes 3, reaches the limit, and
            // the next allowed date is set to now plus RVRespawnTimeHours. The counter is not
            // reset here.
            var count = GameManager.instance.GetEnergyRVCounter(LastUnlockedMapID);
            count++;
            GameManager.instance.UpdateEnergyRVCounter(count, LastUnlockedMapID);
            
            if(count < playCountPerDate)
                return;
            
            GameManager.instance.UpdateNextEnergyRVDate(DateTime.Now.AddHours(_resourcesConfig.RVRespawnTimeHours), LastUnlockedMapID);
        }
        
        private void OutOfEnergyOnSubmitButtonClicked()
        {
            Complete(new PopupControllerResult(this, true));
        }

        private void OutOfEnergyOnCloseButtonClicked()
        {
            Complete(new PopupControllerResult(this, false));
        }
    }
}
