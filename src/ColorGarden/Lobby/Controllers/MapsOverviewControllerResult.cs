/*
 * Carries a map id back from a finished controller, alongside the controller reference that the
 * base result keeps.
 */
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class MapsOverviewControllerResult : ControllerResultBase
    {
        public string MapId { get; }
        
        public MapsOverviewControllerResult(string mapId, ControllerBase controller) 
            : base(controller)
        {
            MapId = mapId;
        }
    }
}
