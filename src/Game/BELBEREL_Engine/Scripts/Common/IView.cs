/*
 * Base view contract: a single method to activate or deactivate the view.
 */
namespace Game.BELBEREL_Engine.Scripts.Common
{
    public interface IView
    {
        void SetActive(bool active);
    }
}
