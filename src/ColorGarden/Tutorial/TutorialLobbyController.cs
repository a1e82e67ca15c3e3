using System;
using System.Collections;
using System.Linq;
using Assets.Scripts;
using ColorGarden.BottomPanel;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby;
using ColorGarden.Lobby.Controllers;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Views;
using ColorGarden.Lobby.Views.Popups;
using ColorGarden.Tutorial.Data;
using ColorGarden.VideoReward;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using GameCode.Tutorial;
using Infra.AudioManager;
using Infra.Controllers.Core;
using Infra.Core;
using UnityEngine;

namespace ColorGarden.Tutorial
{
    /// <summary>
    /// The lobby while the tutorial runs. Before step 4 it opens the first map and sends the player
    /// straight into its first uncoloured tile, where the builder steps run. From step 4 on it runs
    /// the lobby steps with the tutorial blocker and hand: choose a tile and confirm the energy (4),
    /// open the gallery (6) and a tile from it (7), finish the map (8), open the maps overview (9)
    /// and pick a map there (10). Steps 5 and 8 are the player's own play. Every completed step is
    /// saved; the last one ends the tutorial and sends its length.
    /// </summary>
    public class TutorialLobbyController : LobbyController
    {
        private readonly ITutorialModel _tutorialModel;
        private readonly IGameModel _gameModel;
        private readonly IGalleryButton _galleryButton;
        private readonly IBottomPanelTutorial _bottomPanelTutorial;
        private readonly IMapsOverviewScreen _mapsOverviewScreen;
        private readonly ILocalStorage _localStorage;
        private readonly IAnalyticsService _analyticsService;
        private readonly TutorialView _tutorialView;

        public TutorialLobbyController(IGameManager gameManager, IGameLogicView gameLogicView, ISettingsPopup settingsPopup,
            IUserModel userModel, ITileManager tileManager, ILoadingScreenView loadingScreenView,
            InterstitialVideoReward interstitialVideoReward, ControllerFactory controllerFactory, IAudioManager audioManager,
            IPanner panner, ITutorialModel tutorialModel, IGameModel gameModel, IGalleryButton galleryButton,
            IBottomPanelTutorial bottomPanelTutorial, IMapsOverviewScreen mapsOverviewScreen, ILocalStorage localStorage,
            IAnalyticsService analyticsService)
            : base(gameManager, gameLogicView, settingsPopup, userModel, tileManager, loadingScreenView,
                interstitialVideoReward, controllerFactory, audioManager, panner)
        {
            _tutorialModel = tutorialModel;
            _gameModel = gameModel;
            _galleryButton = galleryButton;
            _bottomPanelTutorial = bottomPanelTutorial;
            _mapsOverviewScreen = mapsOverviewScreen;
            _localStorage = localStorage;
            _analyticsService = analyticsService;
            _tutorialView = TutorialView.instance;
        }

        private static TutorialBlocker Blocker => MainUI.instance.TutorialBlocker;

        protected override void OnStart()
        {
            // A new lobby has no gallery open, so a saved gallery tile step goes back to the
            // gallery button.
            if (_tutorialModel.LastCompletedStepIndex == TutorialStepId.LOBBY_GO_TO_TILE_FROM_GALLERY)
            {
                _tutorialModel.RecoveryStep(TutorialStepId.LOBBY_GALLERY_USING);
            }

            if (_localStorage.GetData<DateTime?>(AppConstants.TutorialStartDateKey) == null)
            {
                _localStorage.SetData<DateTime?>(AppConstants.TutorialStartDateKey, DateTime.UtcNow);
            }

            // Everything stays blocked until the map has loaded and the step due sets the blocker.
            _tutorialView.InitializeTutorial(true);
            CreateControllers();
            if (_tutorialModel.LastCompletedStepIndex == TutorialStepId.LOBBY_CHOOSE_MAP_ON_OVERVIEW)
            {
                ShowMapsOverview();
                TryToStartTutorialStep();
            }
            else
            {
                string mapId = _gameModel.UserProgression.LastMapPlayed ?? _gameModel.GameData.maps[0].id;
                ShowMapNavigator(mapId, reloadWorld: true, _data.LobbyState == LobbyState.Reload);
            }

            FirstLobbyInit();
        }

        protected override void OnStop()
        {
            Blocker.TutorialHand.SetTipActive(false);
            base.OnStop();
        }

        protected override void TileManagerOnMapLoaded()
        {
            base.TileManagerOnMapLoaded();

            int step = _tutorialModel.LastCompletedStepIndex;
            if (step < TutorialStepId.LOBBY_CHOOSE_TILE)
            {
                // The builder steps come first, on the first uncoloured tile, free of energy.
                Complete(new LobbyResult(NextTileToColour(), false));
                return;
            }

            if (step == TutorialStepId.LOBBY_CHOOSE_MAP_ON_OVERVIEW)
            {
                // The map picked on the overview has loaded: the tutorial is over.
                CompleteStep();
                FinishTutorial();
                return;
            }

            if (step == TutorialStepId.LOBBY_WAITING_FOR_USER_FINISH_ALL_TILES
                && _gameModel.IsTutorialMapCompleted(_gameModel.GameData.maps[0].id))
            {
                CompleteStep();
            }

            TryToStartTutorialStep();
        }

        /// <summary>
        /// The energy popup of step 4 can only be submitted: its button is the one hole in the
        /// blocker, and the step is saved before the tile opens.
        /// </summary>
        protected override bool HandleEvent(object e)
        {
            if (e is SpentEnergyPopupOpenedEvent popupOpened
                && _tutorialModel.LastCompletedStepIndex == TutorialStepId.SPENT_ENERGY)
            {
                var buyButton = popupOpened.BuyTileButton.transform as RectTransform;
                Blocker.BlockAllElse(buyButton, () =>
                {
                    Blocker.SetBlockerOff();
                    CompleteStep();
                    popupOpened.SubmitCallback();
                });
                Blocker.TutorialHand.SetTipOn(buyButton.position, 180, new Vector3(0, 0.75f, 0));
                return true;
            }

            return base.HandleEvent(e);
        }

        private void TryToStartTutorialStep()
        {
            TutorialStep nextStep = _tutorialModel.GetNextStepByType(TutorialStepType.Lobby);
            IEnumerator routine = null;
            switch (nextStep?.Index)
            {
                case TutorialStepId.LOBBY_CHOOSE_TILE:
                    routine = After(0.5f, Step_ChooseTile);
                    break;
                case TutorialStepId.LOBBY_GALLERY_USING:
                    routine = After(0.5f, Step_OpenGallery);
                    break;
                case TutorialStepId.LOBBY_GO_TO_TILE_FROM_GALLERY:
                    // The gallery adds its tiles one by one, so the hint waits until they are there.
                    routine = After(1f, Step_GoToTileFromGallery);
                    break;
                case TutorialStepId.LOBBY_NAVIGATE_TO_MAPS_OVERVIEW:
                    routine = After(0.5f, Step_NavigateToMapsOverview);
                    break;
                case TutorialStepId.LOBBY_CHOOSE_MAP_ON_OVERVIEW:
                    routine = After(0.5f, Step_ChooseMapOnOverview);
                    break;
                default:
                    // The player plays freely until the step due completes elsewhere.
                    Blocker.SetBlockerOff();
                    break;
            }

            if (routine != null)
            {
                _tutorialView.StartCoroutine(routine);
            }
        }

        /// <summary>
        /// Runs the step after the delay, unless the lobby has stopped by then.
        /// </summary>
        private IEnumerator After(float seconds, Action step)
        {
            yield return new WaitForSeconds(seconds);
            if (!StopToken.IsCancellationRequested)
                step();
        }

        private void CompleteStep()
        {
            _tutorialModel.CompleteStep();
            _gameModel.SaveUserData();
        }

        private void FinishTutorial()
        {
            _tutorialView.InitializeTutorial(false);
            DateTime startDate = _localStorage.GetData<DateTime?>(AppConstants.TutorialStartDateKey) ?? DateTime.UtcNow;
            _analyticsService.SendTutorialFinishedEvent((DateTime.UtcNow - startDate).TotalSeconds);
        }

        /// <summary>
        /// The tile of the current map with the lowest order that is not completed yet.
        /// </summary>
        private Vector2Int NextTileToColour()
        {
            var map = _gameModel.CurrentMapData;
            return Enumerable.Range(0, map._tiles.GetLength(0))
                .SelectMany(x => Enumerable.Range(0, map._tiles.GetLength(1)).Select(y => new Vector2Int(x, y)))
                .Where(c => !_gameModel.GetTileState(map.Name, c).IsTileCompleted())
                .OrderBy(c => map._tiles[c.x, c.y].Order)
                .FirstOrDefault();
        }

        private void Step_ChooseTile()
        {
            // Only the top bar is blocked, so the player taps the tile on the map.
            Vector2Int coords = NextTileToColour();
            Blocker.BlockTopBar();
            Blocker.TutorialHand.SetTipOn(TileManager.instance.GetTileByCoord(coords.x, coords.y).transform.position, -45, Vector3.zero);
        }

        private void Step_OpenGallery()
        {
            Blocker.BlockAllElse(_galleryButton.RectTransform, () =>
            {
                Blocker.TutorialHand.SetTipActive(false);
                CompleteStep();
                _galleryButton.SimulateClick();
                TryToStartTutorialStep();
            });
            Blocker.TutorialHand.SetTipOn(_galleryButton.RectTransform.position, 180, new Vector3(0, 0.75f, 0));
        }

        private void Step_GoToTileFromGallery()
        {
            Vector2Int coords = NextTileToColour();
            RectTransform tileButton = GalleryUI.instance.GetButtonOf(coords);
            Blocker.BlockAllElse(tileButton, () =>
            {
                Blocker.SetBlockerOff();
                CompleteStep();
                TopPanelView.instance.TryGoToTile(coords, false);
            });
            Blocker.TutorialHand.SetTipOn(tileButton.position, -60, new Vector3(-1.2f, -0.8f, 0));
        }

        private void Step_NavigateToMapsOverview()
        {
            RectTransform mapsButton = _bottomPanelTutorial.MapsOverviewButtonTransform;
            Blocker.BlockAllElse(mapsButton, () =>
            {
                Blocker.TutorialHand.SetTipActive(false);
                CompleteStep();
                _bottomPanelTutorial.MapsOverviewButtonSimulateClick();
                TryToStartTutorialStep();
            });
            Blocker.TutorialHand.SetTipOn(mapsButton.position, 0, new Vector3(0, 0.75f, 0));
        }

        /// <summary>
        /// Points at the map after the tutorial's; the preview takes the tap itself, and the step
        /// completes once the picked map has loaded.
        /// </summary>
        private void Step_ChooseMapOnOverview()
        {
            var preview = _mapsOverviewScreen.GetMapAt(Math.Min(1, _gameModel.GameData.maps.Count - 1)).transform as RectTransform;
            Blocker.BlockAllElse(preview);
            Blocker.TutorialHand.SetTipOn(preview.position, 180, new Vector3(0, 0.75f, 0));
        }
    }
}
