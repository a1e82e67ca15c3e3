/*
 * Asset with duration, offset multiplier and speed settings, defaulting to 2, 20 and 5.
 */
using UnityEngine;

namespace Game.Scripts.Data
{
    [CreateAssetMenu(fileName = "End Drag Event Config")]
    public class EndDragEventConfig : ScriptableObject
    {
        public float Duration = 2f;
        public int OffsetMultiplier = 20;
        public int Speed = 5;
    }
}
