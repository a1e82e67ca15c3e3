/*
 * Economy contract with energy and harvesting timers that report TimeSpan ticks and energy or coin
 * rewards through events. Inizialize takes both start dates, and UpdateHarvesting and UpdateEnergy
 * each take a float delta time.
 */
using System;

namespace Game.Scripts.Model
{
	public interface IOnlineEconomyModel
	{
		event Action<TimeSpan> EnergyTimerTick;
		event Action<TimeSpan> HarvestingTimerTick;
		event Action<int> RewardEnergy;
		event Action<double> RewardCoins;

		double GetHarvestedCoinsAmountPerPeriod(bool withAd = false);

		void CollectHarvestedCoins(bool isDoubled = false);

		double CalculateRewardCoinsPerPeriod();

		void SetEnergyUpdateDate(DateTime energyDate);

		void Inizialize(DateTime harvestingDate, DateTime energyDate);

		void SetHarvestingUpdateDate(DateTime haevestingDate);

		void UpdateHarvesting(float deltaTime);

		void UpdateEnergy(float deltaTime);
	}
}
