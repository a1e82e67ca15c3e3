using System;
using System.Collections.Generic;

namespace Core.HyperEngine.Scripts.Engine
{
    /// <summary>
    /// The player's worlds in the order they were added, one per map id.
    /// </summary>
    [Serializable]
    public class WorldsPersistence
    {
        public List<WorldState> Worlds = new List<WorldState>();

        public List<WorldState> GetAllWorldStates()
        {
            return Worlds;
        }

        public bool ContainsWorld(string mapId)
        {
            return GetWorldState(mapId) != null;
        }

        /// <summary>
        /// A world with a known map id replaces the kept one in its place; a new one is appended.
        /// </summary>
        public void AddWorld(WorldState worldState)
        {
            int index = Worlds.FindIndex(w => w.MapId == worldState.MapId);
            if (index < 0)
            {
                Worlds.Add(worldState);
            }
            else
            {
                Worlds[index] = worldState;
            }
        }

        public WorldState GetWorldState(string mapId)
        {
            return Worlds.Find(w => w.MapId == mapId);
        }

        public void ClearWorlds()
        {
            Worlds.Clear();
        }
    }
}
