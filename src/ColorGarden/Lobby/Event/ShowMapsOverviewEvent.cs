/*
 * Empty event type with no fields or constructor arguments, so it carries no data.
 */
namespace ColorGarden.Lobby.Event
{
    public class ShowMapsOverviewEvent
    {
        public ShowMapsOverviewEvent()
        {
        }
    }
}
