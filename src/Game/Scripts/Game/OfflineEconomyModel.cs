/*
 * Credits energy and coins earned while the game was closed, energy first, then coins. Each reads
 * its saved date from GameManager and counts the whole timer periods between that date and now. It
 * then writes the next timer date back through GameManager and pays out the counted periods. Dates
 * equal to DateTime.MinValue or in the future are skipped, and coins have an earlier check that
 * can reset their date instead of paying.
 */
using System;
using Assets.Core.HyperEngine.Scripts.Meta;
using Game.Scripts.Data;
using Game.Scripts.Model;
using UnityEngine;

namespace Game.Scripts.Game
{
    public class OfflineEconomyModel : IOfflineEconomyModel
    {
        private readonly GameResourcesConfig _gameResourcesConfig;
        private readonly VipSubscriptionConfig _vipConfig;
        private readonly IGameModel _gameModel;

        private readonly double _timerPeriodDuration;
        private readonly double _accumulationCoinsPeriodDuration;
        
        private const int MillisecondsInHour = 3600000;
        private const int MinutesInHour = 60;

        public OfflineEconomyModel(GameResourcesConfig gameResourcesConfig, VipSubscriptionConfig vipConfig,
            IGameModel gameModel)
        {
            _vipConfig = vipConfig;
            _gameModel = gameModel;
            _gameResourcesConfig = gameResourcesConfig;
            _timerPeriodDuration = gameResourcesConfig.EnergyTimerPeriod * MillisecondsInHour;
            _accumulationCoinsPeriodDuration = gameResourcesConfig.HarvestingCoinsUpdateUIPeriod * MinutesInHour;
        }

        public void CalculateAddedOfflineGameResources()
        {
            CalculateAddedOfflineBlockEnergies();
            CalculateAddedOfflinePaidCoins();
        }

        private void CalculateAddedOfflineBlockEnergies()
        {
            var lastUpdateDate = GameManager.instance.GetBlockEnergy().UpdateDate;
            // MinValue is the default DateTime, and a date after now yields no elapsed time; both
            // leave energy and its timer untouched.
            if (lastUpdateDate == DateTime.MinValue || lastUpdateDate > DateTime.Now)
                return;

            var passedPeriods = CalculateAmountPassedTimerPeriods(lastUpdateDate);
            AddedOfflineBlockEnergies(passedPeriods);
        }

        private void CalculateAddedOfflinePaidCoins()
        {
            var lastUpdateDate = GameManager.instance.GetPaidCoins().LastAccumulationCoinsDate;
            if (!IsValidMigrationCollectEconomicToAutoHarvesting(lastUpdateDate))
                return;

            if (lastUpdateDate == DateTime.MinValue
                || lastUpdateDate > DateTime.Now)
                return;

            var passedPeriods = CalculateAmountPassedCoinsTimerPeriods(lastUpdateDate);
            AddedOfflinePaidCoins(passedPeriods);
        }

        private bool IsValidMigrationCollectEconomicToAutoHarvesting(DateTime lastUpdateDate)
        {
            // The threshold is minus the reciprocal of the update period in hours. With the
            // default 1/60 it is -60, so a saved date more than 60 hours ahead of now is reset to
            // now with no payout. Smaller future offsets fall through to the date check in the
            // caller.
            if ((DateTime.Now - lastUpdateDate).TotalHours < -1f / _gameResourcesConfig.HarvestingCoinsUpdateUIPeriod)
            {
                GameManager.instance.UpdateLastAccumulationCoinsDate(DateTime.Now);
                return false;
            }
            return true;
        }

        private int CalculateAmountPassedCoinsTimerPeriods(DateTime lastUpdateDate)
        {
            // Starting one period before the saved date adds a period to the elapsed time, and the
            // strict test leaves at least part of a period over. Example with a one-minute period:
            // 3.5 minutes after the saved date gives delta 4.5, four passes, a count of 4 and 0.5
            // minutes left. A saved date exactly now counts 0.
            var delta = DateTime.Now - lastUpdateDate.AddHours(-_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);
            var update = TimeSpan.FromHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);

            var totalCountTimerPeriods = 0;
            while (delta > update)
            {
                totalCountTimerPeriods++;
                delta -= TimeSpan.FromHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);

                // Caps the count near 1000 periods so a very old date cannot pay out without
                // limit; the time beyond the cap is dropped, keeping only the running period's part.
                const int infinityLoopGuard = 1000;
                if (totalCountTimerPeriods > infinityLoopGuard)
                    delta = TimeSpan.FromTicks(delta.Ticks % update.Ticks);
            }

            // The leftover is the part of the running period already elapsed, which becomes the
            // next due date below.
            HandleCurrentCoinsTimerProgress(delta.TotalHours);
            return totalCountTimerPeriods;
        }

        private int CalculateAmountPassedTimerPeriods(DateTime lastUpdateDate)
        {
            // Same scheme as the coin count, in EnergyTimerPeriod units: with the default 36
            // seconds, a saved date 100 seconds ago gives delta 136, three periods and 28 seconds
            // left.
            var delta = DateTime.Now - lastUpdateDate.AddHours(-_gameResourcesConfig.EnergyTimerPeriod);
            var update = TimeSpan.FromHours(_gameResourcesConfig.EnergyTimerPeriod);
            var totalCountTimerPeriods = 0;
            while (delta > update)
            {
                totalCountTimerPeriods++;
                delta -= TimeSpan.FromHours(_gameResourcesConfig.EnergyTimerPeriod);

                // Energy is capped near 100 periods, dropping the time beyond them as for coins; the
                // result is also clamped to MaxEnergyAmount afterwards.
                const int infinityLoopGuard = 100;
                if (totalCountTimerPeriods > infinityLoopGuard)
                    delta = TimeSpan.FromTicks(delta.Ticks % update.Ticks);
            }

            HandleCurrentTimerProgress(delta.TotalHours);
            return totalCountTimerPeriods;
        }

        private void HandleCurrentTimerProgress(double currentProgressHours)
        {
            var timerPeriodHours = _gameResourcesConfig.EnergyTimerPeriod;
            // The next date is now plus the unelapsed part of the period: a 28-second leftover
            // with a 36-second period sets it 8 seconds ahead.
            var timerUpdateDate = DateTime.Now +
                                  TimeSpan.FromHours(timerPeriodHours - currentProgressHours);
            GameManager.instance.UpdateBlockEnergyTimer(timerUpdateDate);
        }

        private void HandleCurrentCoinsTimerProgress(double currentProgressHours)
        {
            var timerPeriodHours = _gameResourcesConfig.HarvestingCoinsUpdateUIPeriod;
            var timerUpdateDate = DateTime.Now +
                                  TimeSpan.FromHours(timerPeriodHours - currentProgressHours);
            GameManager.instance.UpdateLastAccumulationCoinsDate(timerUpdateDate);
        }

        private DateTime GetLastTimerUpdateDate(double fullTimerPeriods, float timerDuration)
        {
            var timerPeriodProgress = fullTimerPeriods % 1 * timerDuration;
            return DateTime.Now.AddHours(timerPeriodProgress == 0 ? timerDuration : timerPeriodProgress);
        }

        private void AddedOfflinePaidCoins(int passedTimerPeriods)
        {
            // Zero periods means no payout and no GameManager call.
            if (passedTimerPeriods == 0)
                return;
            
            var coinsPerMin = _gameModel.UserProgression.GameWealth.PaidCoins.CoinsPerMin;
            var offlinePaidCoinsMultiplier = _gameResourcesConfig.OfflinePaidCoinsMultiplier;
            // Each counted period pays CoinsPerMin scaled by OfflinePaidCoinsMultiplier: 10
            // periods at 6 coins with 0.8 give 48, passed on without rounding.
            var coinsPerPeriod = passedTimerPeriods * coinsPerMin * offlinePaidCoinsMultiplier;
            
            GameManager.instance.RewardCoinsAmount(coinsPerPeriod);
        }

        private void AddedOfflineBlockEnergies(int passedTimerPeriods)
        {
            if (passedTimerPeriods == 0)
                return;

            var current = _gameModel.UserProgression.GameWealth.BlockEnergy.Amount;
            // Example: current 4, three per duration, cap 12; two periods give 10, five periods
            // give 19, which is clamped to 12.
            var toAdd = passedTimerPeriods * _gameModel.EnergyPerDuration;
            // Lower bound is the current amount and upper bound the cap or, above it, the current
            // amount, so an amount already above the cap is never reduced, only not raised.
            var newBlockEnergyAmount = Mathf.Clamp(toAdd + current, current, Math.Max(current, _gameModel.MaxEnergyAmount));
            GameManager.instance.UpdateBlockEnergyAmount(newBlockEnergyAmount, BlockEnergyType.DamageArea,
                "FreeEconomy/OfflineCollectedBlockPackages", false);
        }
    }
}
