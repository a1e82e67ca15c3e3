/*
 * Extends the basic view with an animated way to show or hide.
 */
namespace Game.BELBEREL_Engine.Scripts.Common
{
    public interface IAnimatedView : IView
    {
        void SetActiveAnimated(bool active);
    }

}
