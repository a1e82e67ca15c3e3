/*
 * Animated loading screen view that reports whether it is shown and can show a processing state.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden
{
    public interface ILoadingScreenView : IAnimatedView
    {
        bool IsShown { get; }

        void ShowProcessing();
    }
}
