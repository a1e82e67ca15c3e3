/*
 * Immutable event that carries a tile's grid coordinates and a SpendEnergy flag, both fixed at
 * construction.
 */
using UnityEngine;

namespace ColorGarden.Lobby.Event
{
    public class SelectTileEvent
    {
        public Vector2Int Coords { get; }
        public bool SpendEnergy { get; }

        public SelectTileEvent(Vector2Int coords, bool spendEnergy)
        {
            Coords = coords;
            SpendEnergy = spendEnergy;
        }
    }
}
