/*
 * Left and right directions, and a navigation bar that raises them on click.
 * GameLogic.NavigateWorld turns Left into the previous world and Right into the next.
 */
using Infra.AudioManager;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public enum NavigationButtonSign
    {
        Left,
        Right
    }

    public interface IWorldNavigationBarView : IView, IViewAudioRequester
    {
        event System.Action<NavigationButtonSign> NavigationButtonClicked;
        string WorldTitle { get; set; }
        bool IsGallery { get; set; }
        bool IsVisibleNotifyIndicator { get; set; }
    }
}
