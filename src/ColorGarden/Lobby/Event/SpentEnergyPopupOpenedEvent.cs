/*
 * Immutable event payload that pairs a UI button with an Action callback, both set once in the
 * constructor.
 */
using System;
using UnityEngine.UI;
using Zenject;

namespace ColorGarden.Lobby.Event;

public class SpentEnergyPopupOpenedEvent
{
	public Button BuyTileButton { get; }

	public Action SubmitCallback { get; }

	public SpentEnergyPopupOpenedEvent(Button btn, Action submitCallback)
	{
		BuyTileButton = btn;
		SubmitCallback = submitCallback;
	}
}
