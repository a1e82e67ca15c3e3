/*
 * Immutable event that pairs a gallery flag with a navigation direction. Both values are fixed in
 * the constructor and are read-only afterwards.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Event
{
    public class SelectMapEvent
    {
        public bool IsGallery { get; }
        public NavigationButtonSign Direction { get; }

        public SelectMapEvent(bool isGallery, NavigationButtonSign direction)
        {
            IsGallery = isGallery;
            Direction = direction;
        }
    }
}
