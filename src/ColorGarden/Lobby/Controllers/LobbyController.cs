/*
 * Top-level lobby controller. On start it launches the fixed children (audio, top and bottom
 * panels, VIP, saving), hides the loading screen, picks the first screen from
 * LobbyData.LobbyState, and runs entry effects such as music, the rate-us popup, the interstitial
 * and the panner. The screen children (maps overview, gallery, map navigator) replace one another
 * through _currentController, and each switch first removes the previous one. The lobby completes
 * with a LobbyResult when a tile is selected or requested, or with reload after a completed VIP
 * popup. SetArg must supply LobbyData before start, since the start steps read _data without a
 * null check.
 */
using System;
using Assets.Scripts;
using ColorGarden.BottomPanel;
using ColorGarden.Controllers;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Model;
using ColorGarden.Lobby.Views.Popups;
using ColorGarden.VideoReward;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI;
using Game.Scripts.UI.GameTopPanel;
using Infra.AudioManager;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.Lobby.Controllers;

public class LobbyController : ControllerWithResultBase<LobbyResult>
{
	private readonly IGameManager _gameManager;

	private readonly IGameLogicView _gameLogicView;

	private readonly ISettingsPopup _settingsPopup;

	private readonly IAudioManager _audioManager;

	private readonly IPanner _panner;

	protected readonly ILoadingScreenView _loadingScreenView;

	private readonly ITileManager _tileManager;

	private readonly IUserModel _userModel;

	/// <summary>
	/// Holds the current screen child, which is either the gallery or the map navigator. It is null
	/// while the awaited maps overview runs, because that overview is added as a child but never
	/// stored here.
	/// </summary>
	private ControllerBase _currentController;

	protected LobbyData _data;

	private readonly InterstitialVideoReward _interstitialVideoReward;

	public LobbyController(IGameManager gameManager, IGameLogicView gameLogicView, ISettingsPopup settingsPopup, IUserModel userModel, ITileManager tileManager, ILoadingScreenView loadingScreenView, InterstitialVideoReward interstitialVideoReward, ControllerFactory controllerFactory, IAudioManager audioManager, IPanner panner)
		: base(controllerFactory)
	{
		_gameManager = gameManager;
		_gameLogicView = gameLogicView;
		_settingsPopup = settingsPopup;
		_audioManager = audioManager;
		_panner = panner;
		_tileManager = tileManager;
		_loadingScreenView = loadingScreenView;
		_interstitialVideoReward = interstitialVideoReward;
		_userModel = userModel;
	}

	protected override void OnStart()
	{
		// Order matters: the panels and loading-screen hide come first, then the first screen,
		// then the entry effects that depend on the state.
		CreateControllers();
		ShowMapOverviewOnStart();
		FirstLobbyInit();
	}

	protected void CreateControllers()
	{
		CreateAndStart<AudioInitializeController>();
		CreateAndStart<TopPanelController>();
		CreateAndStart<BottomPanelController>();
		CreateAndStart<VipController>();
		CreateAndStart<SaveDataController>();
		_loadingScreenView.SetActiveAnimated(active: false);
	}

	protected void ShowMapOverviewOnStart()
	{
		// A fresh entry (None) opens the maps overview. Any other state opens the navigator on the
		// last played map with the world reloaded, and checks for a new world only on Reload.
		if (_data.LobbyState == LobbyState.None)
		{
			ShowMapsOverview();
		}
		else
		{
			ShowMapNavigator(_userModel.userData.LastMapPlayed, reloadWorld: true, _data.LobbyState == LobbyState.Reload);
		}
	}

	protected void FirstLobbyInit()
	{
		if (_data.LobbyState == LobbyState.FromTile)
		{
			// The rate-us popup and the interstitial are tried only on return from a tile, and background music starts
			// only on a fresh entry.
			TryToOpenRateUsPopup();
			ShowIntersitial();
		}
		else if (_data.LobbyState == LobbyState.None)
		{
			_audioManager.PlaySound("Background", "", PlayType.OneShot, loop: true);
		}
		// Runs for every lobby state, unlike the branches above.
		_panner.EnterLobby();
	}

	protected override void SetArg(object arg)
	{
		// `as` leaves _data null for a missing or mismatched argument, which makes OnStart throw.
		_data = arg as LobbyData;
	}

	protected override void AddEventHandlers()
	{
		// Base handlers are added first here and removed last in RemoveEventHandlers, so the two
		// orders mirror each other.
		base.AddEventHandlers();
		_gameLogicView.LoadTileRequest += GameLogicViewOnLoadTileRequest;
		_gameManager.VipPurchaseCompleted += GameManagerOnVipPurchaseCompleted;
		_tileManager.MapLoaded += TileManagerOnMapLoaded;
	}

	protected override void RemoveEventHandlers()
	{
		_gameManager.VipPurchaseCompleted -= GameManagerOnVipPurchaseCompleted;
		_gameLogicView.LoadTileRequest -= GameLogicViewOnLoadTileRequest;
		_tileManager.MapLoaded -= TileManagerOnMapLoaded;
		base.RemoveEventHandlers();
	}

	protected override bool HandleEvent(object e)
	{
		switch (e)
		{
		case SelectTileEvent selectTileEvent:
			// A tile selection bubbled up from a child completes the lobby the same way as the
			// game logic's LoadTileRequest.
			Complete(new LobbyResult(selectTileEvent.Coords, selectTileEvent.SpendEnergy));
			return true;
		case ShowGalleryEvent showGalleryEvent:
			if (showGalleryEvent.Visible)
			{
				ShowGallery();
			}
			else
			{
				ShowMapNavigator();
			}
			return true;
		case ShowMapsOverviewEvent _:
			ShowMapsOverview();
			return true;
		default:
			return base.HandleEvent(e);
		}
	}

	protected virtual void TileManagerOnMapLoaded()
	{
		// Every map load hides the loading screen, whichever screen requested the load.
		_loadingScreenView.SetActiveAnimated(active: false);
	}

	private async void GameManagerOnVipPurchaseCompleted()
	{
		// The popup is opened with the "BoughtVIPSubscription" argument, and the lobby asks its
		// parent for a reload only if that popup completes.
		if ((await this.CreateAndAddController<VipMemberPopupController, PopupControllerResult>("BoughtVIPSubscription")).IsCompleted)
		{
			Complete(new LobbyResult(reload: true));
		}
	}

	private void GameLogicViewOnLoadTileRequest(Vector2Int coords, bool spendEnergy)
	{
		Complete(new LobbyResult(coords, spendEnergy));
	}

	private void ShowGallery()
	{
		if (_currentController != null)
		{
			RemoveController(_currentController);
			_currentController = null;
		}
		_currentController = CreateAndStart<GalleryNavigatorController>();
	}

	protected async void ShowMapsOverview()
	{
		if (_currentController != null)
		{
			RemoveController(_currentController);
			_currentController = null;
		}
		OperationResult<MapsOverviewControllerResult> operationResult = await this.CreateAndAddController<MapsOverviewScreenController, MapsOverviewControllerResult>();
		// The lobby may have stopped during the await. The StopToken check keeps a stopped lobby
		// from starting a navigator, and an uncompleted result leaves no screen open.
		if (!StopToken.IsCancellationRequested && operationResult.IsCompleted)
		{
			string mapId = operationResult.Result.MapId;
			ShowMapNavigator(mapId, reloadWorld: true, _data.LobbyState == LobbyState.Reload);
		}
	}

	/// <summary>
	/// The gallery-close path calls this with no arguments, which means a null map id, no world
	/// reload and no new-world check.
	/// </summary>
	protected void ShowMapNavigator(string loadingMapId = null, bool reloadWorld = false, bool checkNewWorld = false)
	{
		if (_currentController != null)
		{
			RemoveController(_currentController);
			_currentController = null;
		}
		_currentController = CreateAndStart<MapNavigatorController>(new MapNavigatorData(reloadWorld, checkNewWorld, loadingMapId));
	}

	private async void ShowIntersitial()
	{
		// The interstitial runs only above 8 stars (so from 9) for users without a VIP
		// subscription. Its bool result is awaited and then ignored.
		if (GameManager.instance.StarsCollected > 8 && !_userModel.IsVIPSubscribed)
		{
			await this.CreateAndAddController<AdRewardShowController, bool>(new AdRewardShowArgs
			{
				RewardType = AdRewardType.Interstitial,
				RewardValue = 0L,
				VideoReward = _interstitialVideoReward
			});
		}
	}

	public void TryToOpenRateUsPopup()
	{
		if (GameManager.instance.NeedToShowRateUsPopup())
		{
			// The status is saved right after the popup is shown, whatever the player then
			// chooses.
			_settingsPopup.ShowRateUsPopup();
			GameManager.instance.SaveRateUsStatus();
		}
	}
}
