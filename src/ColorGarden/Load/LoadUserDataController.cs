/*
 * Chooses between locally stored and server-side player progress, sets the chosen copy on the game
 * model and, on a first launch, grants the configured starting energy before completing. The
 * server copy wins only when it is newer by CachedId, and taking it clears the first-launch flag,
 * so a restored player is not given starting energy.
 */
using ColorGarden.Player;
using Game.Scripts.Data;
using Game.Scripts.Model;
using Infra.Controllers.Core;
using UnityEngine;
using ColorGarden.Initialization.Service.Analyticks;


namespace ColorGarden.Load
{
    public class LoadUserDataController : ControllerWithResultBase<ControllerResultBase>
    {
        private readonly IUserDataService _userDataService;
        private readonly IGameModel _gameModel;
        private readonly GameResourcesConfig _gameResourcesConfig;
        private readonly IAnalyticsService _analyticsService;

        public LoadUserDataController(
            IUserDataService userDataService,
            ControllerFactory controllerFactory,
            IGameModel gameModel,
            IAnalyticsService analyticsService,
            GameResourcesConfig gameResourcesConfig
            ) : base(controllerFactory)
        {
            _userDataService = userDataService;
            _gameModel = gameModel;
            _gameResourcesConfig = gameResourcesConfig;
            _analyticsService = analyticsService;
        }

        protected override async void OnStart()
        {
            var localData = global::PlayerProgression.GetPlayerProgress();
            var serverData = await _userDataService.GetUserData(StopToken);
            
            Assets.Core.HyperEngine.Scripts.Meta.PlayerProgressData userData = null;
            
            // Server data is used only if it is present and its CachedId is strictly greater:
            // local 5 and server 5 keep the local copy, while server 7 takes the server copy.
            if (serverData?.userData == null || serverData.userData.CachedId <= localData.CachedId)
            {
                userData = localData;
            }
            else
            {
                userData = serverData.userData;
                global::PlayerProgression.FirstLaunch = false;
            }

            _gameModel.SetUserData(userData);

            // Runs after SetUserData, so the starting energy is written into the progression that
            // was just set.
            InitializeFirstLaunchBlockEnergyAmount();

            Complete(new ControllerResultBase(this));
        }

        private void InitializeFirstLaunchBlockEnergyAmount()
        {
            if (global::PlayerProgression.FirstLaunch is false)
            {
                return;
            }

            _gameModel.UserProgression.GameWealth.BlockEnergy.Amount = _gameResourcesConfig.StartEnergy;
            _gameModel.SaveUserData();
            
            _analyticsService.SendEnergyUpdateEvent(
                Assets.Core.HyperEngine.Scripts.Meta.BlockEnergyType.Energy.ToString(),
                $"Initialize First Launch Block Energy Amount",
                _gameModel.UserProgression.GameWealth.BlockEnergy.Amount);
            
            // The flag is cleared last, after saving and reporting, so later calls to this method
            // return early.
            global::PlayerProgression.FirstLaunch = false;
        }
    }
}
