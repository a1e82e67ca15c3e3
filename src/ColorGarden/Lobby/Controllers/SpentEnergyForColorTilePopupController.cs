/*
 * Shows a confirmation popup for spending energy on one map tile, whose coordinate is given as a
 * Vector2Int start argument. It fills the popup with the tile's energy cost and preview image,
 * plays open and close sounds, toggles the fade and sends analytics. It also bubbles an event that
 * gives a tutorial the submit button and a way to simulate clicking it. Submit completes with true
 * and close with false, and the close button is hidden while the tutorial is active.
 */
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Game.Popups;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.AudioManager;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.Lobby.Controllers
{
    public class SpentEnergyForColorTilePopupController : ControllerWithResultBase<PopupControllerResult>
    {
        private readonly ISpentEnergyForColorTilePopup _tilePopup;
        private readonly IPopupManager _popupManager;
        private readonly IGameLogicView _gameLogic;
        private readonly ITopPanelView _topPanel;
        private readonly ITileImageProvider _tileProvider;
        private readonly IAudioManager _audioManager;
        private readonly IUserModel _userModel;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Tile coordinate from the start argument, used to look up both the energy cost and the
        /// preview image.
        /// </summary>
        private Vector2Int _tileCoord;
        private string _triggeredBy;

        public SpentEnergyForColorTilePopupController(ISpentEnergyForColorTilePopup tilePopup, IPopupManager popupManager,
            IGameLogicView gameLogicView, ITopPanelView topPanel, ITileImageProvider tileProvider,
            ControllerFactory controllerFactory, IAudioManager audioManager, IUserModel userModel,
            IAnalyticsService analyticsService) : base(controllerFactory)
        {
            _tilePopup = tilePopup;
            _popupManager = popupManager;
            _gameLogic = gameLogicView;
            _topPanel = topPanel;
            _tileProvider = tileProvider;
            _audioManager = audioManager;
            _userModel = userModel;
            _analyticsService = analyticsService;
        }

        protected override void SetArg(object arg)
        {
            // Unboxing throws if the argument is null or not a Vector2Int, so callers must pass
            // the tile coordinate.
            _tileCoord = (Vector2Int) arg;
            // Built from Vector2Int's ToString; for tile (3, 5) it gives "Bought Tile (3, 5)
            // ForEnergy".
            _triggeredBy = $"Bought Tile {_tileCoord} ForEnergy";
        }

        protected override void OnStart()
        {
            // The popup is filled before it is shown.
            InitializeTilePopup(_tilePopup);
            _audioManager.StopSounds(SoundCategory.Popup);
            _audioManager.PlaySound(SoundId.PopupOpen, SoundCategory.Popup);
            ShowFadeAndPopup(true);
            // Sent after the popup is shown; the listener receives the submit button and a
            // callback that simulates its click.
            DispatchBubblingEvent(new SpentEnergyPopupOpenedEvent(
                _tilePopup.GetSubmitButtonForTutorial(), 
                () => _tilePopup.SimulateSubmitClick()
                )
            );
        }

        protected override void OnStop()
        {
            ShowFadeAndPopup(false);
            // Re-enables the close button after the hide call, which had set it from the tutorial
            // flag, so the popup is not left with it hidden.
            _tilePopup.SetActiveCloseButton(true);
            _audioManager.StopSounds("Popup", true);
            _audioManager.PlaySound("PopupClose", "Popup", PlayType.OneShot, false);
        }

        protected override void AddEventHandlers()
        {
            _tilePopup.Submitted += TilePopupOnSubmitButtonClicked;
            _tilePopup.Closed += TilePopupOnCloseButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _tilePopup.Submitted -= TilePopupOnSubmitButtonClicked;
            _tilePopup.Closed -= TilePopupOnCloseButtonClicked;
        }

        private void InitializeTilePopup(ISpentEnergyForColorTilePopup tilePopup)
        {
            // Cost and preview are both looked up by the current map's name plus the tile's x and
            // y.
            MapData mapData = _gameLogic.GameModel.CurrentMapData;
            _tilePopup.SetEnergyCount(_gameLogic.GameModel.GetTileMapData(mapData.Name, _tileCoord.x, _tileCoord.y).EnergyCost);
            _tilePopup.SetPreviewTileImage(_tileProvider.GetTileImage(mapData.Name, _tileCoord));
            _tilePopup.SetTileCoord(_tileCoord);
        }

        private void ShowFadeAndPopup(bool isShown)
        {
            _tilePopup.SetActive(isShown);
            // Close button visibility follows the tutorial flag on both show and hide.
            _tilePopup.SetActiveCloseButton(!_userModel.userData.TutorialActive);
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
        
        private void TilePopupOnSubmitButtonClicked()
        {
            Complete(new PopupControllerResult(this, true));
        }

        private void TilePopupOnCloseButtonClicked()
        {
            Complete(new PopupControllerResult(this, false));
        }
    }
}
