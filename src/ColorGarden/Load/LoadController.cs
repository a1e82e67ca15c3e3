/*
 * Drives the load sequence: it loads user data, then loads the lobby scene, then reports a session
 * start to analytics and completes with a LoadResult. Each step is awaited in turn, and the stop
 * token is checked after each one, so a stopped controller neither starts the next step nor
 * completes.
 */
using ColorGarden.Player;
using ColorGarden.Initialization.Service.Analytics.Models;
using ColorGarden.Initialization.Service.Analyticks;
using Game.BELBEREL_Engine.Scripts.Data;
using Infra.Controllers.Core;
using System.Linq;
using ColorGarden.Initialization.Service.Analytics;


namespace ColorGarden.Load
{
    public class LoadController : ControllerWithResultBase<LoadResult>
    {
        private readonly GameData _mapsGameData;
        private readonly ITileInventoryModel _tileInventoryModel;
        private readonly IAnalyticsService _analyticsService;

        public LoadController(
            GameData mapsGameData,
            ITileInventoryModel tileInventoryModel,
            IAnalyticsService analyticsService,
            ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _mapsGameData = mapsGameData;
            _tileInventoryModel = tileInventoryModel;
            _analyticsService = analyticsService;
        }

        protected override async void OnStart()
        {
            await this.CreateAndAddController<LoadUserDataController>();

            if (StopToken.IsCancellationRequested)
            {
                return;
            }

            await this.CreateAndAddController<LoadSceneController, LoadResult>();

            if (StopToken.IsCancellationRequested)
            {
                return;
            }

            // Reached only after both child controllers have finished and no stop was requested.
            SendStartSessionEvent();


            Complete(new LoadResult(this));
        }

        private void SendStartSessionEvent()
        {
            // Collects every map id from the game data in list order, so maps with ids a, b, c
            // give [a, b, c]. The ids are assigned before SetTileInventory runs, and the analytics
            // field is read only after it.
            _tileInventoryModel.IdMaps = _mapsGameData.maps.Select(x => x.id).ToList();
            _tileInventoryModel.SetTileInventory();
            _analyticsService.SendSessionStartEvent(_tileInventoryModel.GetTileInventoryAnalyticField(false));
        }
    }
}
