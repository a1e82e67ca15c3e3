/*
 * Popup that is also an IBesierPointable, with a write-only Amount string.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI;

namespace ColorGarden.Lobby.Views.Popups
{
	public interface ICollectItemsFromRVPopup : IPopup, IBesierPointable
	{
		string Amount { set; }
	}
}
