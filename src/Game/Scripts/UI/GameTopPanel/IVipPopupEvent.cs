/*
 * Single event, named for the VIP popup being shown, carrying a string.
 */
using System;

namespace Game.Scripts.UI.GameTopPanel
{
	public interface IVipPopupEvent
	{
		event Action<string> VipPopupShown;
	}
}
