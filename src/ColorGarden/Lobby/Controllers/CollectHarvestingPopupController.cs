/*
 * Runs the popup that lets the player collect coins harvested over a period, either plainly or
 * doubled through an ad. On start it shows the popup together with the screen fade, sends an
 * analytics open event tagged with the string argument, fills in the per-period harvest amount
 * from the online economy model and plays the open sound. Stopping reverses the visuals and sends
 * a close event. All three outcomes complete with a plain result, and only the two submit paths
 * collect coins.
 */
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Game.Popups;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.AudioManager;
using Infra.Controllers.Core;
using Zenject;

namespace ColorGarden.Lobby.Controllers;

public class CollectHarvestingPopupController : ControllerWithResultBase
{
	private readonly ICollectHarvestingPopup _collectPopup;

	private readonly ITopPanelView _topPanelView;

	private readonly IPopupManager _popupManager;

	private readonly IAudioManager _audioManager;

	private readonly IAnalyticsService _analyticsService;

	private readonly IOnlineEconomyModel _onlineEconomyModel;

	/// <summary>
	/// Tag passed to the analytics open event; it is null when the start argument is missing or is
	/// not a string.
	/// </summary>
	private string _triggeredBy;

	public CollectHarvestingPopupController(ITopPanelView topPanelView, ICollectHarvestingPopup collectPopup, IPopupManager popupManager, IOnlineEconomyModel onlineEconomyModel, ControllerFactory controllerFactory, IAudioManager audioManager, IAnalyticsService analyticsService)
		: base(controllerFactory)
	{
		_topPanelView = topPanelView;
		_collectPopup = collectPopup;
		_popupManager = popupManager;
		_audioManager = audioManager;
		_analyticsService = analyticsService;
		_onlineEconomyModel = onlineEconomyModel;
	}

	protected override void SetArg(object arg)
	{
		// `as` gives null for a non-string argument instead of throwing.
		_triggeredBy = arg as string;
	}

	protected override void OnStart()
	{
		ShowFadeAndPopup(isShown: true);
		_collectPopup.InitHarvestingAmount(_onlineEconomyModel.GetHarvestedCoinsAmountPerPeriod());
		_audioManager.StopSounds("Popup");
		_audioManager.PlaySound("PopupOpen", "Popup", PlayType.OneShot);
	}

	protected override void OnStop()
	{
		ShowFadeAndPopup(isShown: false);
		_audioManager.StopSounds("Popup");
		_audioManager.PlaySound("PopupClose", "Popup", PlayType.OneShot);
	}

	protected override void AddEventHandlers()
	{
		_collectPopup.Submitted += CollectHarvestingPopupOnCollected;
		_collectPopup.OnSubmittedWithAd += CollectHarvestingWithAdPopupOnCollected;
		_collectPopup.Closed += CollectHarvestingPopupOnClosed;
	}

	protected override void RemoveEventHandlers()
	{
		_collectPopup.Submitted -= CollectHarvestingPopupOnCollected;
		_collectPopup.OnSubmittedWithAd -= CollectHarvestingWithAdPopupOnCollected;
		_collectPopup.Closed -= CollectHarvestingPopupOnClosed;
	}

	/// <summary>
	/// Start and stop both go through here, so the popup, the fade and the analytics open or close
	/// event change together.
	/// </summary>
	private void ShowFadeAndPopup(bool isShown)
	{
		_collectPopup.SetActive(isShown);
		_popupManager.SetFadeActive(isShown);
		if (isShown)
		{
			_analyticsService.SendPopupOpenedEvent(_triggeredBy);
		}
		else
		{
			_analyticsService.SendPopupClosedEvent();
		}
	}

	private void CollectHarvestingPopupOnCollected()
	{
		// Complete runs before the coins are collected, so whatever reacts to the result runs
		// before the economy model is updated.
		Complete(new ControllerResultBase(this));
		_onlineEconomyModel.CollectHarvestedCoins();
	}

	private void CollectHarvestingWithAdPopupOnCollected()
	{
		Complete(new ControllerResultBase(this));
		// The ad path uses the same collection, with the doubling flag set.
		_onlineEconomyModel.CollectHarvestedCoins(isDoubled: true);
	}

	private void CollectHarvestingPopupOnClosed()
	{
		// Closing completes the controller without collecting anything.
		Complete(new ControllerResultBase(this));
	}
}
