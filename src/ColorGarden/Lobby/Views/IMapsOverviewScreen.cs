/*
 * Maps overview view holding MapPreview items that can be added, cleared all at once, or fetched
 * by index.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views
{
    public interface IMapsOverviewScreen : IView
    {
        void AddItem(MapPreview mapPreview);
        void RemoveAllItems();
        MapPreview GetMapAt(int index);
    }
}
