using System;

namespace Core.HyperEngine.Scripts.Engine
{
    /// <summary>
    /// What is kept of one map: its ids, whether it is unlocked and the stars it needs.
    /// </summary>
    [Serializable]
    public class WorldState
    {
        public string MapId;
        public string MapName;
        public bool IsMapUnlocked;
        public int RequiredStars;
    }
}
