/*
 * Sets up lobby map navigation. On start it launches a gallery button controller, a map selector
 * in non-gallery mode, and a tile controller for a map picked from saved progress or the game
 * model. When the selector's SelectMapEvent bubbles up, the current tile controller is replaced by
 * one that carries only a direction, so it navigates away from the current world instead of
 * loading one by id. The MapNavigatorData argument supplies an optional loading map id and the
 * reload flag. OnStart and GetMapData both dereference it.
 */
using Assets.Scripts;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Model;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using System.Linq;
using Assets;
using Assets.Core.HyperEngine.Scripts.Meta;
using UnityEngine;
using ColorGarden.Initialization.Service.Analyticks;

namespace ColorGarden.Lobby.Controllers
{
    public class MapNavigatorController : ControllerBase
    {
        #region Inject
        private readonly IGameLogicView _gameLogicView;
        private readonly ITopPanelView _topPanelView;
        private readonly ILoadingScreenView _loadingScreenView;
        #endregion

        private MapTilesController _mapTilesController;
        private MapNavigatorData _data;

        public MapNavigatorController(IGameLogicView gameLogicView, ITopPanelView topPanelView,
            ILoadingScreenView loadingScreenView, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _gameLogicView = gameLogicView;
            _topPanelView = topPanelView;
            _loadingScreenView = loadingScreenView;
        }

        protected override void SetArg(object arg)
        {
            // Any argument that is not MapNavigatorData leaves _data null, and OnStart then throws
            // on it.
            _data = arg as MapNavigatorData;
        }

        protected override void OnStart()
        {
            CreateAndStart<GalleryButtonController>();
            // The false argument is read by MapSelectorController as its gallery flag.
            CreateAndStart<MapSelectorController>(false);

            var mapData = GetMapData();
            // An explicit loading id replaces the id chosen by GetMapData. The NotLoadWorld flag
            // set there is kept.
            if (!string.IsNullOrEmpty(_data.LoadingMapId)) { mapData.Id = _data.LoadingMapId; }
            _mapTilesController = CreateAndStart<MapTilesController>(mapData);
        }

        protected override bool HandleEvent(object e)
        {
            switch (e)
            {
                case SelectMapEvent selectMapEvent:
                    {
                        // The old tile controller is removed before the new one starts, so only
                        // one tile controller is running at a time.
                        if (_mapTilesController != null)
                        {
                            RemoveController(_mapTilesController);
                        }

                        // This MapDto has a null Id and NotLoadWorld false, so MapTilesController
                        // takes its NavigateWorld branch with the given direction.
                        _mapTilesController = CreateAndStart<MapTilesController>(
                            new MapDto() { Direction = selectMapEvent.Direction });
                        return true;
                    }
                default:
                    return base.HandleEvent(e);
            }
        }

        /// <summary>
        /// Chooses the map id in this order: the last map played from saved progress, then the
        /// description whose id matches the current map's name, then the first description.
        /// Example: if CurrentMapData.Name matches no id, FirstOrDefault gives null and the ??=
        /// falls back to the first map. NotLoadWorld is the inverse of ReloadWorld on both returns.
        /// First() throws if the map list is empty.
        /// </summary>
        private MapDto GetMapData()
        {
            var playerProgressData = global::PlayerProgression.GetPlayerProgress();
            if (playerProgressData.LastMapPlayed != null)
            {
                return new MapDto() { Id = playerProgressData.LastMapPlayed, NotLoadWorld = !_data.ReloadWorld };
            }

            var mapData = _gameLogicView.GameModel.CurrentMapData;
            var mapDescriptions = _gameLogicView.GameModel.GameData.maps;

            var currentMapDescription = mapData != null
                ? mapDescriptions.FirstOrDefault(m => m.id == mapData.Name)
                : mapDescriptions.First();
            currentMapDescription ??= mapDescriptions.First();

            return new MapDto() { Id = currentMapDescription.id, NotLoadWorld = !_data.ReloadWorld };
        }
    }
}
