/*
 * Serializable holder for block data keyed by an integer.
 */
using System.Collections.Generic;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    [System.Serializable]
    public class BlockContainerData
    {
        public Dictionary<int, BlockData> _blocks;
    }
}
