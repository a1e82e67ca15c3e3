/*
 * Carries a lobby controller's outcome in one of two forms: a reload flag, or coordinates plus
 * whether energy is spent; fields the chosen constructor does not set keep their defaults.
 */
using UnityEngine;

namespace ColorGarden.Lobby.Controllers.Results
{
    public class LobbyResult
    {
        public bool Reload { get; }
        public Vector2Int Coords { get; }
        public bool SpendEnergy { get; }
        
        public LobbyResult(Vector2Int coords, bool spendEnergy)
        {
            Coords = coords;
            SpendEnergy = spendEnergy;
        }

        public LobbyResult(bool reload)
        {
            Reload = reload;
        }
    }
}
