using System;

namespace Assets.Core.HyperEngine.Scripts.Meta
{
    /// <summary>
    /// The player's coins and block energy.
    /// </summary>
    [Serializable]
    public class GameWealth
    {
        public PaidCoins PaidCoins = new PaidCoins();
        public BlockEnergy BlockEnergy = new BlockEnergy();

        /// <summary>
        /// A player is new until the first harvest date is set, which the new-user setup does.
        /// </summary>
        public bool IsFirstRun()
        {
            return PaidCoins.LastAccumulationCoinsDate == DateTime.MinValue;
        }
    }

    [Serializable]
    public class PaidCoins
    {
        public double Amount;

        /// <summary>
        /// Harvest income per collection period, shown in the top panel and used offline.
        /// </summary>
        public double CoinsPerMin;

        /// <summary>
        /// When the next harvest is paid; MinValue until the first one is scheduled.
        /// </summary>
        public DateTime LastAccumulationCoinsDate = DateTime.MinValue;
    }

    [Serializable]
    public class BlockEnergy
    {
        public int Amount;

        /// <summary>
        /// When the next free energy is paid; MinValue while no refill is running.
        /// </summary>
        public DateTime UpdateDate = DateTime.MinValue;
    }

    /// <summary>
    /// What an energy change came from, as analytics reports it.
    /// </summary>
    public enum BlockEnergyType
    {
        Normal,
        Free,
        Energy,
        TileAccess,
        DamageArea,
        HARVESTED
    }
}
