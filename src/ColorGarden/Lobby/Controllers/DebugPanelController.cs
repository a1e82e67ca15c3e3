/*
 * Drives a debug panel whose buttons add fixed amounts of coins, energy and stars, turn on the
 * subscription, wipe PlayerPrefs, fill a layer, skip the tutorial, set a proxy and open the cheat
 * popup. Start prefills the proxy IP field and then shows the panel. Each handler acts directly on
 * the game manager, the models or static singletons. Only the cheat button creates a child
 * controller. No handler completes this controller, so it lasts until its parent stops it.
 */
using System.Net;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using ColorGarden.Initialization.Service;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Model;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.Communication;
using Infra.Controllers.Core;
using Infra.Core;
using UnityEngine;
using Zenject;

namespace ColorGarden.Lobby.Controllers;

public class DebugPanelController : ControllerWithResultBase
{
	/// <summary>
	/// Added to the paid coins on each click.
	/// </summary>
	private const double CoinsDebugAmount = 1000.0;

	/// <summary>
	/// Added to the current energy on each click, before clamping to the model's maximum.
	/// </summary>
	private const int EnergyDebugAmount = 10;

	private const int ExpDebugAmount = 10;

	private readonly IProxyService _proxyService;

	private readonly IDebugPanelView _debugPanel;

	private readonly IGameManager _gameManger;

	private readonly ITopPanelView _topPanel;

	private readonly ILocalStorage _localStorage;

	private readonly IGameModel _gameModel;

	private readonly ProxyInfoProvider _proxyInfoProvider;

	private readonly IUserModel _userModel;

	private readonly GameResourcesConfig _gameResourcesConfig;

	/// <summary>
	/// Starts false, so the first click on the debug button expands the inner panel, and each later
	/// click flips it.
	/// </summary>
	private bool _isPanelOpen;

	public DebugPanelController(IProxyService proxyService, IDebugPanelView debugPanel, IGameManager gameManger, ITopPanelView topPanel, ILocalStorage localStorage, IUserModel userModel, IGameModel gameModel, ProxyInfoProvider proxyInfoProvider, GameResourcesConfig gameResourcesConfig, ControllerFactory controllerFactory)
		: base(controllerFactory)
	{
		_proxyService = proxyService;
		_debugPanel = debugPanel;
		_gameManger = gameManger;
		_topPanel = topPanel;
		_localStorage = localStorage;
		_gameModel = gameModel;
		_proxyInfoProvider = proxyInfoProvider;
		_userModel = userModel;
		_gameResourcesConfig = gameResourcesConfig;
	}

	protected override void OnStart()
	{
		InitProxy();
		_debugPanel.SetActive(active: true);
	}

	protected override void OnStop()
	{
		_debugPanel.SetActive(active: false);
	}

	protected override void AddEventHandlers()
	{
		_debugPanel.OnDebugButtonClicked += DebugPanelOnDebugButtonClicked;
		_debugPanel.OnResetButtonClicked += DebugPanelOnResetButtonClicked;
		_debugPanel.OnCoinsButtonClicked += DebugPanelOnCoinsButtonClicked;
		_debugPanel.OnEnergyButtonClicked += DebugPanelOnEnergyButtonClicked;
		_debugPanel.OnVipButtonClicked += DebugPanelOnVipButtonClicked;
		_debugPanel.OnExpButtonClicked += DebugPanelOnExpButtonClicked;
		_debugPanel.OnProxyStateChanged += DebugPanelOnProxyStateChanged;
		_debugPanel.OnFillLayerButtonClicked += DebugOnFillLayerButtonClicked;
		_debugPanel.OnSkipTutorialCLicked += DebugOnSkipTutorialCLicked;
		_debugPanel.OnCheatButtonClicked += DebugPanelOnCheatButtonClicked;
	}

	protected override void RemoveEventHandlers()
	{
		_debugPanel.OnDebugButtonClicked -= DebugPanelOnDebugButtonClicked;
		_debugPanel.OnResetButtonClicked -= DebugPanelOnResetButtonClicked;
		_debugPanel.OnCoinsButtonClicked -= DebugPanelOnCoinsButtonClicked;
		_debugPanel.OnEnergyButtonClicked -= DebugPanelOnEnergyButtonClicked;
		_debugPanel.OnVipButtonClicked -= DebugPanelOnVipButtonClicked;
		_debugPanel.OnExpButtonClicked -= DebugPanelOnExpButtonClicked;
		_debugPanel.OnProxyStateChanged -= DebugPanelOnProxyStateChanged;
		_debugPanel.OnFillLayerButtonClicked -= DebugOnFillLayerButtonClicked;
		_debugPanel.OnSkipTutorialCLicked -= DebugOnSkipTutorialCLicked;
		_debugPanel.OnCheatButtonClicked -= DebugPanelOnCheatButtonClicked;
	}

	private void InitProxy()
	{
		// The field shows the proxy IP only while the proxy is enabled, and is cleared to an empty
		// string otherwise.
		_debugPanel.SetProxyIp(_proxyService.Enabled ? _proxyService.Ip : string.Empty);
	}

	private void DebugPanelOnProxyStateChanged(bool enabled, IPAddress ipAddress)
	{
		// ipAddress is dereferenced even when disabling, so a null address from the view throws
		// here.
		_proxyService.EnableProxy(enabled, ipAddress.ToString());
	}

	private void DebugPanelOnDebugButtonClicked()
	{
		_isPanelOpen = !_isPanelOpen;
		_debugPanel.SetPanelActive(_isPanelOpen);
	}

	private void DebugPanelOnEnergyButtonClicked()
	{
		// Example: energy 95 with a maximum of 100 gives 95 + 10 = 105, clamped to 100. The result
		// is passed to the top panel tagged as harvested energy with a debug reason.
		int energyAmount = Mathf.Clamp(_gameManger.GetBlockEnergy().Amount + EnergyDebugAmount, 0, _gameModel.MaxEnergyAmount);
		_topPanel.UpdateEnergyAmount(energyAmount, BlockEnergyType.HARVESTED, "Debug test energy");
	}

	private void DebugPanelOnCoinsButtonClicked()
	{
		PaidCoins paidCoins = _gameManger.GetPaidCoins();
		// Adds 1000 to the amount from the game manager, then pushes the new total to the top
		// panel.
		paidCoins.Amount += CoinsDebugAmount;
		_topPanel.UpdateCoinsAmount(paidCoins.Amount);
	}

	private void DebugPanelOnVipButtonClicked()
	{
		_gameManger.SetSubscription(subscribed: true);
	}

	private void DebugPanelOnResetButtonClicked()
	{
		// SavePlayerProgress runs after DeleteAll, so whatever it stores is written after the wipe
		// and is not erased by it.
		PlayerPrefs.DeleteAll();
		PlayerProgression.SavePlayerProgress();
	}

	private void DebugPanelOnExpButtonClicked()
	{
		// Listeners learn of the change only through the explicit InvokeStarsChanged call that
		// follows.
		_userModel.AddStars(ExpDebugAmount);
		_userModel.InvokeStarsChanged();
	}

	/// <summary>
	/// Opens the cheat tuning popup on the game resources config that the scene holds.
	/// </summary>
	private void DebugPanelOnCheatButtonClicked()
	{
		// The returned operation is not awaited, so the debug panel stays responsive while the
		// popup is open.
		CreateAndAddController<CheatPopupController, PopupControllerResult>(_gameResourcesConfig);
	}

	private void DebugOnFillLayerButtonClicked()
	{
		// Colors the hole layer at the model's current Y height, through the static BlockManager
		// instance.
		BlockManager.instance.ColorHoleLayerForDebug(_gameModel.CurrentYHeight);
	}

	private void DebugOnSkipTutorialCLicked()
	{
		// Writes step 999, turns the tutorial off and sets collected stars to 12 directly on the
		// progression object; this method saves nothing and raises no change event.
		_gameModel.UserProgression.TutorialStep = 999;
		_gameModel.UserProgression.TutorialActive = false;
		_gameModel.UserProgression.StarsCollected = 12;
	}
}
