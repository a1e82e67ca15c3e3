/*
 * Shows a rewarded-video item popup that displays an amount text and reports opening and closing
 * to analytics. It completes with a result that carries the popup's Point and whether the player
 * submitted. The amount text and the trigger tag are read at start, so they need values before
 * OnStart runs.
 */
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.Controllers.Core;
using UnityEngine.Events;
using Zenject;

namespace ColorGarden.Lobby.Controllers;

public class CollectItemsFromRVPopupController : PopupController<ICollectItemsFromRVPopup, RVPopupControllerResult>
{
	private readonly IAnalyticsService _analyticsService;

	protected string _amountTextArg;

	protected string _triggeredBy;

	public CollectItemsFromRVPopupController(IAnalyticsService analyticsService, ICollectItemsFromRVPopup popup, ControllerFactory controllerFactory)
		: base(popup, controllerFactory)
	{
		_analyticsService = analyticsService;
	}

	protected override void OnStart()
	{
		_popup.Amount = _amountTextArg;
		_popup.SetActive(active: true);
		_analyticsService.SendPopupOpenedEvent(_triggeredBy);
	}

	protected override void OnStop()
	{
		// The amount text is reset to "0" on stop, so a reused popup does not show the old amount
		// when it opens again.
		_popup.Amount = "0";
		_popup.SetActive(active: false);
		_analyticsService.SendPopupClosedEvent();
	}

	protected override void AddEventHandlers()
	{
		_popup.Submitted += PopupOnSubmitButtonClicked;
		_popup.Closed += PopupOnCloseButtonClicked;
	}

	protected override void RemoveEventHandlers()
	{
		_popup.Submitted -= PopupOnSubmitButtonClicked;
		_popup.Closed -= PopupOnCloseButtonClicked;
	}

	private void PopupOnSubmitButtonClicked()
	{
		// Both outcomes pass _popup.Point, so the caller gets the point whichever button was used.
		Complete(new RVPopupControllerResult(_popup.Point, this, submitted: true));
	}

	private void PopupOnCloseButtonClicked()
	{
		Complete(new RVPopupControllerResult(_popup.Point, this, submitted: false));
	}
}
