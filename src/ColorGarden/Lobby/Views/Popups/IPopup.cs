/*
 * Base popup view contract: an IView that raises Closed and Submitted events.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
	public interface IPopup : IView
	{
		event Action Closed;
		event Action Submitted;
	}
}
