/*
 * Event with a single Visible flag, which only the class itself can set.
 */
namespace ColorGarden.Lobby.Event
{
    public class ShowGalleryEvent
    {
        public bool Visible { get; private set; }

        public ShowGalleryEvent(bool value)
        {
            Visible = value;
        }
    }
}
