using System;
using UnityEngine;

namespace Infra.AtoB
{
    /// <summary>
    /// What the reward flights use: the objects that fly and their motion.
    /// </summary>
    [Serializable]
    public class AtoBConfiguration
    {
        public AtoBPrefabs Prefabs;
        public MotionPresetScriptable MotionPreset;
    }

    [Serializable]
    public class AtoBPrefabs
    {
        public GameObject CoinMovingObject;
        public GameObject PackMovingObject;
    }
}
