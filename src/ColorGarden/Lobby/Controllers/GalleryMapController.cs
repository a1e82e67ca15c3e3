/*
 * A map-tiles controller for the gallery. With NotLoadWorld set it only shows the gallery view.
 * Otherwise it shows the loading screen, asks the game logic to navigate in Data.Direction, and
 * shows the gallery only after the tile manager reports that the map has loaded. The MapLoaded
 * subscription is one-shot and is removed on the first load or on stop.
 */
using Assets.Scripts;
using ColorGarden.Lobby.Model;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using Zenject;

namespace ColorGarden.Lobby.Controllers;

public class GalleryMapController : MapTilesController
{
	private readonly IGameLogicView _gameLogicView;

	private readonly IGalleryView _galleryView;

	private readonly ILoadingScreenView _loadingScreenView;

	private readonly ITileManager _tileManager;

	public GalleryMapController(IBlockBoxView blockBoxView, ITopPanelView topPanelView, IGameLogicView gameLogicView, IGalleryView galleryView, ILoadingScreenView loadingScreenView, ITileManager tileManager, IOnlineEconomyModel onlineEconomyModel, IGameModel gameModel, GameResourcesConfig gameResourcesConfig, ControllerFactory controllerFactory)
		: base(blockBoxView, topPanelView, gameLogicView, loadingScreenView, onlineEconomyModel, gameModel, gameResourcesConfig, controllerFactory)
	{
		_gameLogicView = gameLogicView;
		_galleryView = galleryView;
		_loadingScreenView = loadingScreenView;
		_tileManager = tileManager;
	}

	/// <summary>
	/// Nothing is awaited, so despite the async modifier the method runs to completion
	/// synchronously.
	/// </summary>
	protected override async void OnStart()
	{
		// The navigator's first gallery controller sets this flag, so the world already loaded is
		// reused without a loading screen.
		if (Data.NotLoadWorld)
		{
			_galleryView.SetActive(active: true);
			return;
		}
		_loadingScreenView.SetActiveAnimated(active: true);
		// The handler is subscribed before NavigateWorld is called, so a load that completes
		// during the call is still caught.
		_tileManager.MapLoaded += TileManagerOnMapLoaded;
		_gameLogicView.NavigateWorld(Data.Direction);
	}

	private void TileManagerOnMapLoaded()
	{
		_galleryView.SetActive(active: true);
		// The handler removes itself, so later map loads by other screens do not show the gallery
		// again.
		_tileManager.MapLoaded -= TileManagerOnMapLoaded;
	}

	protected override void OnStop()
	{
		// A stop before MapLoaded fires drops the handler too, so a later load cannot reactivate the
		// gallery.
		_tileManager.MapLoaded -= TileManagerOnMapLoaded;
		_galleryView.SetActive(active: false);
	}
}
