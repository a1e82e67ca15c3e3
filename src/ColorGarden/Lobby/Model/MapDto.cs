/*
 * Plain mutable holder for a map id, a navigation direction and a NotLoadWorld flag, all as public
 * fields.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Model
{
    public class MapDto
    {
        public string Id;

        public NavigationButtonSign Direction;

        public bool NotLoadWorld;
    }
}
