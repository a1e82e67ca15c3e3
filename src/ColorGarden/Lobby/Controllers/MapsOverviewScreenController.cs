/*
 * Shows the maps overview with one preview item per map description, giving its unlock state and
 * star progress. The controller completes with the id of the clicked map. Before each item is
 * built, a map is unlocked if the user has reached its required stars, and this is saved and
 * reported to analytics. A null or empty map list completes at once with a null id and never shows
 * the screen. Stopping hides the screen, removes all items, and clears the maps button highlight.
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using UnityEngine;
using Game.Scripts.Model;
using Assets.Scripts;
using System.Collections.Generic;
using Infra.AtoB;
using Game.BELBEREL_Engine.Scripts.Data;
using ColorGarden.Lobby.Views;
using System.Linq;
using ColorGarden.Configurations;
using Assets.Core.HyperEngine.Scripts.Meta;
using Core.HyperEngine.Scripts.Engine;
using ColorGarden.Initialization.Service.Analyticks;

namespace ColorGarden.Lobby.Controllers
{
    public class MapsOverviewScreenController : ControllerWithResultBase<MapsOverviewControllerResult>
    {
        #region Inject

        private readonly IMapsOverviewScreen _mapsOverviewScreen;
        private readonly IUserModel _userModel;
        private readonly IGameModel _gameModel;
        private readonly IGameLogicView _gameLogic;
        private readonly IAnalyticsService _analyticsService;
        private readonly MapsOverviewScreenConfiguration _configuration;
        private readonly BottomPanel.IBottomPanelView _bottomPanelView;

        #endregion

        private List<MapDescription> _mapsDescriptions;

        public MapsOverviewScreenController(
            IMapsOverviewScreen mapsOverviewScreen,
            IUserModel userModel,
            IGameModel gameModel,
            IGameLogicView gameLogic,
            IAnalyticsService analyticsService,
            MapsOverviewScreenConfiguration configuration,
            ControllerFactory controllerFactory,
            BottomPanel.IBottomPanelView bottomPanelView) : base(controllerFactory)
        {
            _mapsOverviewScreen = mapsOverviewScreen;
            _userModel = userModel;
            _gameModel = gameModel;
            _gameLogic = gameLogic;
            _analyticsService = analyticsService;
            _configuration = configuration;
            _bottomPanelView = bottomPanelView;

            // The list reference is read once, at construction.
            _mapsDescriptions = _gameModel.GameData.maps;
        }

        protected override void OnStart()
        {
            if (_mapsDescriptions == null || _mapsDescriptions.Count == 0)
            {
                Complete(new MapsOverviewControllerResult(null, this));
                return;
            }

            FillView(_mapsDescriptions);
            // This runs after FillView, so maps unlocked by RefreshMap in this pass are already
            // saved.
            _gameModel.InitLastUnlockedMap();
            _mapsOverviewScreen.SetActive(true);
            _bottomPanelView.MapsButton.IsActivated = true;
        }

        protected override void OnStop()
        {
            _mapsOverviewScreen.SetActive(false);
            _mapsOverviewScreen.RemoveAllItems();
            _bottomPanelView.MapsButton.IsActivated = false;
        }

        private void FillView(List<MapDescription> mapsDescrpitions)
        {
            var tilesPersistency = _gameModel.UserProgression.TilesPersistency;

            foreach (var mapDescrpition in mapsDescrpitions)
            {
                RefreshMap(mapDescrpition);
                var settings = CreateSettings(mapDescrpition, tilesPersistency);
                var item = CreateItem(settings);
                // Each handler completes with its own map's id. Since C# 5 the foreach variable is
                // a fresh variable per iteration, so each lambda captures a different map.
                item.Clicked += () => Complete(new MapsOverviewControllerResult(mapDescrpition.id, this));
                _mapsOverviewScreen.AddItem(item);
            }
        }

        private void RefreshMap(MapDescription mapDescription)
        {
            var worldState = _gameModel.GetWorldState(mapDescription);
            int starsToUnlock = worldState.RequiredStars;
            var currentStars = _userModel.userData.StarsCollected;
            // Nothing changes if the map is already unlocked or the stars are short. Example: with
            // 30 required, 30 collected unlocks the map and 29 does not.
            if (worldState.IsMapUnlocked || currentStars < starsToUnlock) { return; }

            worldState.IsMapUnlocked = true;
            _gameModel.SaveWorldState(worldState);
            _analyticsService.SendMapUnlockEvent(worldState.MapId);
        }

        private MapPreviewSettings CreateSettings(MapDescription mapDescription, TilesPersistency tilesPersistency)
        {
            var worldState = _gameModel.GetWorldState(mapDescription);

            string mapId = mapDescription.id;
            // All saved tile states are filtered down to those whose MapId is this map.
            var tiles = tilesPersistency.TileDictionary.Values.Where(x => x.MapId == mapId);

            var isUnlocked = worldState.IsMapUnlocked;
            // coloredTiles is the total stars earned on this map. totalTiles is the most stars the
            // map can give, its size times MaxStarsAmount.
            int coloredTiles = tiles.Sum(t => t.EarnedStars);
            int totalTiles = mapDescription.size * GameModel.MaxStarsAmount;
            int starsToUnlock = worldState.RequiredStars;

            return new MapPreviewSettings(mapDescription.name, isUnlocked,
                _configuration.GetMapPreviewIcon(mapId, isUnlocked), _configuration.GetMapPreviewColor(isUnlocked),
                coloredTiles, totalTiles, starsToUnlock);
        }

        private MapPreview CreateItem(MapPreviewSettings settings)
        {
            var prefab = _configuration.MapPreviewPrefab;
            // Object here is UnityEngine.Object, so the prefab is cloned into the scene. FillView
            // then adds the clone to the screen.
            var item = Object.Instantiate(prefab);
            item.Initialize(settings);
            return item;
        }
    }
}
