/*
 * Asset of tuning values for energy, coins, payouts and daily limits, read by the economy models.
 * EnergyTimerPeriod and HarvestingCoinsUpdateUIPeriod are consumed as hours by the timers, so the
 * default 0.01 is 36 seconds and 1/60 is one minute. HarvestingCoinsPeriod divides the harvesting
 * amount in the online model.
 */
using UnityEngine;

namespace Game.Scripts.Data
{
    [CreateAssetMenu(fileName = "GameResources Config")]
    public class GameResourcesConfig : ScriptableObject
    {
        public int StartCoinsPerPeriod;

        [Tooltip("How many energy we receive per Duration")]
        public int EnergyRewardPerDuration = 3;

        public float EnergyTimerPeriod = 0.01f;

        public int StartEnergy = 5;

        public int StartCoinsForNewUsers = 500;

        [Tooltip("Period after which accumulate paid coins (in hours)")]
        public float HarvestingCoinsPeriod = 24;

        public float HarvestingCoinsUpdateUIPeriod = 1f / 60f;

        [Tooltip("During offline user don't get full paid coins amount")]
        public float OfflinePaidCoinsMultiplier = 0.8f;

        public int MaxOfflineHoursGainCap = 4;

        public int MaxEnergyAmount = 12;
        public int AddEnergyPerRV = 1;

        public long CollectCoinsRVMultiplier = 2;
        
        public int EnergyRVLimitPerDay = 5;
        public int HarvestingCoinsRVLimitPerDay = 5;

        public int RVRespawnTimeHours = 24;
        
        public int SharePrizeAmount = 50;
    }
}
