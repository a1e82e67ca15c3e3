/*
 * Asset holding a list of block data that can be rebuilt from a JSON text asset. The Deserialize
 * context-menu command replaces BlockList with a fresh list, reads the JSON into a string-keyed
 * dictionary and copies its values in enumeration order, dropping the keys.
 */
using System.Collections.Generic;
using MideRel.Utils;
using UnityEngine;

namespace Game.BELBEREL_Engine.Scripts.EtoE2Migration
{
    [CreateAssetMenu]
    public class BlocksLib : ScriptableObject
    {
        [SerializeField]
        public List<BlockData> BlockList;

        public class FromJsonTransition
        {
            public Dictionary<string, BlockData> _blocks;
        }

        public TextAsset FromJson;
        
        
        [ContextMenu("Deserialize")]
        public void DeserializeFromJson()
        {
            BlockList = new List<BlockData>();
            var from = JsonUtil.Deserialize<FromJsonTransition>(FromJson.text);

            foreach (var entry in from._blocks)
            {
                BlockList.Add(entry.Value);
            }
        }
    }
}
