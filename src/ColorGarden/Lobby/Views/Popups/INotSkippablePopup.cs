/*
 * Lets a popup show or hide its close button.
 */
namespace ColorGarden.Lobby.Views.Popups
{
	public interface INotSkippablePopup
	{
		void SetActiveCloseButton(bool isActive);
	}
}
