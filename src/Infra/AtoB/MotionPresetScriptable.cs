using System;
using UnityEngine;

namespace Infra.AtoB
{
    /// <summary>
    /// A flight motion kept as an asset.
    /// </summary>
    public class MotionPresetScriptable : ScriptableObject
    {
        public MotionData Data;
    }

    /// <summary>
    /// Seconds each copy flies, and seconds between the starts of two copies.
    /// </summary>
    [Serializable]
    public class MotionData
    {
        public float Duration = 0.8f;
        public float Interval = 0.1f;
    }
}
