/*
 * Serializable pair of a daily limit and an amount for coin RV rewards.
 */
using System;

namespace Game.Scripts.Game.RVSystem
{
    [Serializable]
    public class CoinsRVSystem
    {
        public int CoinsRVLimitPerDay;
        public float CoinsRVAmount;
    }
}
