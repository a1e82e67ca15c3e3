/*
 * Shows a cheat popup whose fields overwrite tuning values in the GameResourcesConfig given as the
 * start argument, then completes with a result that says whether the player submitted. SetArg must
 * run before a submit, because the submit handler writes into that config without a null check.
 * Opening and closing each stop the "Popup" sound group before playing their one-shot, so the open
 * and close sounds never overlap.
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Data;
using Infra.AudioManager;
using Infra.Controllers.Core;
using Zenject;

namespace ColorGarden.Lobby.Controllers;

public class CheatPopupController : ControllerWithResultBase<PopupControllerResult>
{
	private readonly ICheatPopup _cheatPopup;

	private readonly IAudioManager _audioManager;

	private GameResourcesConfig _gameResourcesConfig;

	public CheatPopupController(ICheatPopup cheatPopup, ControllerFactory controllerFactory, IAudioManager audioManager)
		: base(controllerFactory)
	{
		_cheatPopup = cheatPopup;
		_audioManager = audioManager;
	}

	protected override void SetArg(object arg)
	{
		// The hard cast fails at once if the argument has another type, instead of failing later
		// on submit.
		_gameResourcesConfig = (GameResourcesConfig)arg;
	}

	protected override void OnStart()
	{
		_cheatPopup.SetActive(active: true);
		_audioManager.StopSounds("Popup");
		_audioManager.PlaySound("PopupOpen", "Popup", PlayType.OneShot);
	}

	protected override void OnStop()
	{
		_cheatPopup.SetActive(active: false);
		_audioManager.StopSounds("Popup");
		_audioManager.PlaySound("PopupClose", "Popup", PlayType.OneShot);
	}

	protected override void AddEventHandlers()
	{
		_cheatPopup.Submitted += CheatPopupOnSubmitButtonClicked;
		_cheatPopup.Closed += CheatPopupOnCloseButtonClicked;
	}

	protected override void RemoveEventHandlers()
	{
		_cheatPopup.Submitted -= CheatPopupOnSubmitButtonClicked;
		_cheatPopup.Closed -= CheatPopupOnCloseButtonClicked;
	}

	private void CheatPopupOnSubmitButtonClicked()
	{
		// Every field is copied before Complete, so anything reacting to the submitted result
		// already sees the new values.
		_gameResourcesConfig.EnergyTimerPeriod = _cheatPopup.EnergyRespawnTime;
		_gameResourcesConfig.EnergyRewardPerDuration = _cheatPopup.EnergyRewardCount;
		_gameResourcesConfig.MaxEnergyAmount = _cheatPopup.EnergyCap;
		_gameResourcesConfig.HarvestingCoinsPeriod = _cheatPopup.HarvestingRewardPeriod;
		_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod = _cheatPopup.HarvestingUpdateUI;
		_gameResourcesConfig.OfflinePaidCoinsMultiplier = _cheatPopup.HarvestingOfflineRate;
		_gameResourcesConfig.StartCoinsForNewUsers = _cheatPopup.StartNewUserCoins;
		_gameResourcesConfig.StartCoinsPerPeriod = _cheatPopup.InitHarvestingPerMin;
		Complete(new PopupControllerResult(this, submitted: true));
	}

	private void CheatPopupOnCloseButtonClicked()
	{
		// Closing leaves the config untouched and reports submitted as false.
		Complete(new PopupControllerResult(this, submitted: false));
	}
}
