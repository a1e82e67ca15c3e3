/*
 * Hosts the gallery mode. On start it runs a map selector and a gallery map controller for the
 * current map without reloading the world, marks the navigation bar as gallery and refreshes the
 * top panel's locked-map handling; stop clears the mark and refreshes again. A SelectMapEvent
 * replaces the gallery map controller with one that navigates in the chosen direction. Closing the
 * gallery bubbles a ShowGalleryEvent(false), which LobbyController turns into the map navigator.
 */
using Assets.Scripts;
using ColorGarden.BottomPanel;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Model;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using Game.Scripts.UI.GameTopPanel;
using Infra.AudioManager;
using Infra.Controllers.Core;
using UnityEngine;
using Zenject;

namespace ColorGarden.Lobby.Controllers;

public class GalleryNavigatorController : ControllerBase
{
	private readonly IBottomPanelView _bottomPanelView;

	private readonly ITopPanelView _topPanelView;

	private readonly IWorldNavigationBarView _worldNavigationBar;

	private readonly IGameLogicView _gameLogicView;

	private readonly IGalleryView _galleryView;

	private readonly IAudioManager _audioManager;

	/// <summary>
	/// This is the one child that gets replaced; the map selector started alongside it is not
	/// touched by map selection.
	/// </summary>
	private GalleryMapController _galleryMapController;

	public GalleryNavigatorController(IBottomPanelView bottomPanelView, ITopPanelView topPanelView, IWorldNavigationBarView worldNavigationBar, IGameLogicView gameLogicView, IGalleryView galleryView, ControllerFactory controllerFactory, IAudioManager audioManager)
		: base(controllerFactory)
	{
		_bottomPanelView = bottomPanelView;
		_topPanelView = topPanelView;
		_worldNavigationBar = worldNavigationBar;
		_gameLogicView = gameLogicView;
		_galleryView = galleryView;
		_audioManager = audioManager;
	}

	protected override void OnStart()
	{
		CreateAndStart<MapSelectorController>(true);
		_galleryMapController = CreateAndStart<GalleryMapController>(new MapDto
		{
			Id = _gameLogicView.GameModel.CurrentMapData.Name,
			NotLoadWorld = true
		});
		_worldNavigationBar.IsGallery = true;
		// The top panel's locked-map handling runs after the gallery flag is set here, and again
		// after it is cleared in OnStop.
		_topPanelView.HandleLockedMap();
	}

	protected override void OnStop()
	{
		_worldNavigationBar.IsGallery = false;
		_topPanelView.HandleLockedMap();
	}

	protected override bool HandleEvent(object e)
	{
		if (e is SelectMapEvent selectMapEvent)
		{
			// Removing the old controller first keeps a single gallery map child, and its OnStop
			// drops any pending MapLoaded handler.
			if (_galleryMapController != null)
			{
				RemoveController(_galleryMapController);
			}
			_galleryMapController = CreateAndStart<GalleryMapController>(new MapDto
			{
				Direction = selectMapEvent.Direction
			});
			// Returning true marks the event as handled, so it does not reach the base handler.
			return true;
		}
		return base.HandleEvent(e);
	}

	protected override void AddEventHandlers()
	{
		_galleryView.Closed += GalleryViewOnClosed;
	}

	protected override void RemoveEventHandlers()
	{
		_galleryView.Closed -= GalleryViewOnClosed;
	}

	private void GalleryViewOnClosed()
	{
		_audioManager.PlaySound("ButtonClicked", "", PlayType.OneShot);
		// The click sound plays before the bubbling event, which LobbyController answers by
		// replacing this navigator.
		DispatchBubblingEvent(new ShowGalleryEvent(false));
	}
}
