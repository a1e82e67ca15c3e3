/*
 * Popup manager contract that only toggles whether a fade is active.
 */
namespace Game.Scripts.Game.Popups
{
	public interface IPopupManager
	{
		void SetFadeActive(bool isActive);
	}
}
