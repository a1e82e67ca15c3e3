/*
 * Shows the map tiles and either loads a world by id or navigates one by direction, as the MapDto
 * says. It also answers top-panel tile requests. An access attempt that spends energy checks the
 * balance and opens an out-of-energy popup if it is short. Otherwise it may restart the refill
 * timer, marks the tile as bought and saves it, deducts the cost, and refreshes the energy box. A
 * SelectTileEvent then bubbles up. The tile popup path feeds back into the same access method with
 * spending turned on.
 */
using System;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Model;
using Assets;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using UnityEngine;
using Game.Scripts.Model;
using Game.Scripts.Data;
using Zenject;
using ColorGarden.Initialization.Service;
using ColorGarden.Initialization.Service.Analyticks;

namespace ColorGarden.Lobby.Controllers
{
    public class MapTilesController : ControllerBase
    {
        #region Inject

        private readonly IBlockBoxView _blockBoxView;
        private readonly ITopPanelView _topPanelView;
        private readonly IGameLogicView _gameLogicView;
        private readonly ILoadingScreenView _loadingScreenView;
        private readonly IOnlineEconomyModel _onlineEconomyModel;
        private readonly IGameModel _gameModel;
        private readonly GameResourcesConfig _gameResourcesConfig;

        #endregion

        protected MapDto Data;

        /// <summary>
        /// True when the model's energy amount is at or above the model's cap. It decides whether
        /// spending starts the refill timer and whether the box shows "Full".
        /// </summary>
        private bool IsEnergyEqualOrMoreThenCap => _gameModel.UserProgression.GameWealth.BlockEnergy.Amount >=
                                                   _gameModel.MaxEnergyAmount;

        public MapTilesController(IBlockBoxView blockBoxView, ITopPanelView topPanelView, IGameLogicView gameLogicView,
            ILoadingScreenView loadingScreenView, IOnlineEconomyModel onlineEconomyModel, IGameModel gameModel,
            GameResourcesConfig gameResourcesConfig, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _blockBoxView = blockBoxView;
            _topPanelView = topPanelView;
            _gameLogicView = gameLogicView;
            _loadingScreenView = loadingScreenView;
            _onlineEconomyModel = onlineEconomyModel;
            _gameModel = gameModel;
            _gameResourcesConfig = gameResourcesConfig;
        }

        protected override void SetArg(object arg)
        {
            Data = arg as MapDto;
        }

        protected override void AddEventHandlers()
        {
            _topPanelView.AttemptTileAccess += TopPanelViewOnAttemptTileAccess;
            _topPanelView.OpenTilePopup += TopPanelOnOpenTilePopup;
        }

        protected override void RemoveEventHandlers()
        {
            _topPanelView.AttemptTileAccess -= TopPanelViewOnAttemptTileAccess;
            _topPanelView.OpenTilePopup -= TopPanelOnOpenTilePopup;
        }
        
        protected override void OnStart()
        {
            TileManager.instance.Show(true);
            // With NotLoadWorld set, the tiles are shown but no world is loaded or navigated.
            if (Data.NotLoadWorld)
            {
                return;
            }

            // With an id, the world is loaded by id, and the loading screen is animated in only if
            // it is not already shown. Without an id, as after a SelectMapEvent, the world is
            // navigated by direction and the loading screen is always animated in.
            if (Data.Id != null)
            {
                if (!_loadingScreenView.IsShown)
                {
                    _loadingScreenView.SetActiveAnimated(true);
                }

                _gameLogicView.GameModel.LoadWorld(Data.Id);
            }
            else
            {
                _loadingScreenView.SetActiveAnimated(true);
                _gameLogicView.NavigateWorld(Data.Direction);
            }
        }

        protected override void OnStop()
        {
            TileManager.instance.Show(false);
            base.OnStop();
        }

        private void TopPanelViewOnAttemptTileAccess(Vector2Int coords, bool spendEnergy)
        {
            // Access without spending skips every energy step and dispatches the event right away.
            if (spendEnergy)
            {
                var tileDescription = _gameLogicView.GameModel.GetCurrentTileData(coords);
                // If energy is short, the popup opens and no SelectTileEvent is sent.
                if (GameManager.instance.GetBlockEnergy().Amount < tileDescription.EnergyCost)
                {
                    OpenOutOfEnergyPopup();
                    return;
                }

                // The timer restarts only when spending moves energy from at-or-above the cap to
                // below it. Example: cap 5, amount 5, cost 1 gives 4 < 5, so the next update is
                // set to now plus EnergyTimerPeriod hours. Amount 7 with cost 1 leaves 6, so no
                // timer is set. The cap test reads the game model's energy, while the amounts here
                // come from GameManager.
                if (IsEnergyEqualOrMoreThenCap &&
                    GameManager.instance.GetBlockEnergy().Amount - tileDescription.EnergyCost <
                    _gameModel.MaxEnergyAmount)
                {
                    _onlineEconomyModel.SetEnergyUpdateDate(
                        DateTime.Now.AddHours(_gameResourcesConfig.EnergyTimerPeriod));
                }

                // The tile is marked as bought and saved before the energy is deducted.
                var state = _gameModel.SetCurrentLevelState(coords);
                state.IsBoughtByEnergy = true;
                _gameModel.SaveTile(state);

                // The new absolute amount is the current amount minus the tile cost.
                UpdateEnergyAmount(GameManager.instance.GetBlockEnergy().Amount - tileDescription.EnergyCost,
                    BlockEnergyType.TileAccess, "TileAccess", spendEnergy);
            }

            DispatchBubblingEvent(new SelectTileEvent(coords, spendEnergy));
        }

        /// <summary>
        /// Waits for the out-of-energy popup to finish. If it was submitted, the payment page is
        /// opened and its result is not awaited.
        /// </summary>
        private async void OpenOutOfEnergyPopup()
        {
            var result = await CreateAndAddController<OutOfEnergyPopupController, PopupControllerResult>("OutOfEnergy");

            if (result.IsCompleted && result.Result.Submitted)
            {
                CreateAndAddController<PaymentPageController, ControllerResultBase>("OutOfEnergyPopup/RefillClicked");
            }
        }

        /// <summary>
        /// A submitted confirmation re-enters the access method with spendEnergy true, so the
        /// balance check runs again there.
        /// </summary>
        private async void TopPanelOnOpenTilePopup(Vector2Int tileCoord)
        {
            var result = await CreateAndAddController<SpentEnergyForColorTilePopupController, PopupControllerResult>(tileCoord);

            if (result.IsCompleted && result.Result.Submitted)
            {
                TopPanelViewOnAttemptTileAccess(tileCoord, true);
            }
        }

        private void UpdateEnergyAmount(int updatedEnergyAmount, BlockEnergyType blockEnergyType, string triggeredBy,
            bool spendEnergy = false)
        {
            GameManager.instance.UpdateBlockEnergyAmount(updatedEnergyAmount, blockEnergyType, triggeredBy,
                spendEnergy);
            UpdateEnergyView();
        }

        /// <summary>
        /// At or above the cap, the box shows "Full" and the energy timer is reset to
        /// DateTime.MinValue. The amount label is refreshed in every case.
        /// </summary>
        private void UpdateEnergyView()
        {
            if (IsEnergyEqualOrMoreThenCap)
            {
                _blockBoxView.TimeValue = "Full";
                GameManager.instance.UpdateBlockEnergyTimer(DateTime.MinValue);
            }

            _blockBoxView.BlockEnergyAmount = GameManager.instance.GetBlockEnergy().Amount;
        }
    }
}
