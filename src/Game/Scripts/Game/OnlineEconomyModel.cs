/*
 * Runs the in-game energy and coin timers from per-frame updates. UpdateEnergy and
 * UpdateHarvesting each first check whether the stored next payout date has passed and raise a
 * reward event. They then add up frame time and raise a tick event with the time left, about once
 * per second. Inizialize must run first to set the dates and the energy period, and each event
 * needs a subscriber before an update raises it.
 */
using System;
using Game.Scripts.Data;
using Game.Scripts.Model;

namespace Game.Scripts.Game
{
    public class OnlineEconomyModel : IOnlineEconomyModel
    {
        private const float TIMER_TICK_STEP = 1;

        private GameResourcesConfig _gameResourcesConfig;
        private readonly IGameModel _gameModel;
        private VipSubscriptionConfig _vipSubscriptionConfig;
        private IUserModel _userModel;

        /// <summary>
        /// Local-time due dates compared with DateTime.Now on each update; energy moves its own
        /// date after paying, while the harvesting date changes only through Inizialize and
        /// SetHarvestingUpdateDate.
        /// </summary>
        private DateTime _harvestingNextPayOutDate;
        private DateTime _energyNextPayOutDate;

        private float _accumulationCoinsPeriod;
        private float _accumulationEnergyPeriod;

        /// <summary>
        /// Frame seconds gathered toward the next tick; subtracting the step keeps the carry, so
        /// 0.6 plus 0.6 ticks at 1.2 and keeps 0.2.
        /// </summary>
        private float _oneSecEnergyTimerCurrent;
        private float _oneSecHarvestingTimerCurrent;

        public event Action<TimeSpan> EnergyTimerTick;
        public event Action<TimeSpan> HarvestingTimerTick;
        public event Action<int> RewardEnergy;
        public event Action<double> RewardCoins;

        public OnlineEconomyModel(VipSubscriptionConfig vipSubscriptionConfig, GameResourcesConfig gameResourcesConfig,
            IGameModel gameModel, IUserModel userModel)
        {
            _vipSubscriptionConfig = vipSubscriptionConfig;
            _gameResourcesConfig = gameResourcesConfig;
            _gameModel = gameModel;
            _userModel = userModel;
        }

        public void Inizialize(DateTime harvestingDate, DateTime energyDate)
        {
            _energyNextPayOutDate = energyDate;
            _harvestingNextPayOutDate = harvestingDate;
            _accumulationCoinsPeriod = _gameResourcesConfig.HarvestingCoinsUpdateUIPeriod;
            _accumulationEnergyPeriod = _gameResourcesConfig.EnergyTimerPeriod;
        }

        public void SetEnergyUpdateDate(DateTime energyDate)
        {
            _energyNextPayOutDate = energyDate;
            _gameModel.UserProgression.GameWealth.BlockEnergy.UpdateDate = energyDate;
            // The energy date is also written into saved progress and persisted, unlike
            // SetHarvestingUpdateDate, which changes only the in-memory date.
            _gameModel.SaveUserData();
        }

        public void SetHarvestingUpdateDate(DateTime haevestingDate)
        {
            _harvestingNextPayOutDate = haevestingDate;
        }

        public void UpdateEnergy(float deltaTime)
        {
            UpdateEnergyTimer(deltaTime);
            UpdateEnergyTickTimer(deltaTime);
        }

        public void UpdateHarvesting(float deltaTime)
        {
            UpdateHarvestingTimer(deltaTime);
            UpdateHarvestingTickTimer(deltaTime);
        }

        private void UpdateHarvestingTimer(float deltaTime)
        {
            if (DateTime.Now >= _harvestingNextPayOutDate)
                CollectHarvestedCoins();
        }

        private void UpdateHarvestingTickTimer(float deltaTime)
        {
            _oneSecHarvestingTimerCurrent += deltaTime;

            // A long frame may add several steps but emits one tick per call; the remainder
            // carries into later calls.
            if (_oneSecHarvestingTimerCurrent >= TIMER_TICK_STEP)
            {
                var delta = _harvestingNextPayOutDate - DateTime.Now;
                HarvestingTimerTick(delta);
                _oneSecHarvestingTimerCurrent -= TIMER_TICK_STEP;
            }
        }

        private void UpdateEnergyTimer(float deltaTime)
        {
            if (_energyNextPayOutDate <= DateTime.Now)
            {
                // Pays EnergyRewardPerDuration times the VIP multiplier, 1 without subscription,
                // then schedules the next payout a period after now rather than after the old due
                // date.
                RewardEnergy(_gameResourcesConfig.EnergyRewardPerDuration * GetVIPEnergy());
                 _energyNextPayOutDate = DateTime.Now.AddHours(_accumulationEnergyPeriod);
            }
        }

        private void UpdateEnergyTickTimer(float deltaTime)
        {
            _oneSecEnergyTimerCurrent += deltaTime;

            if (_oneSecEnergyTimerCurrent >= TIMER_TICK_STEP)
            {
                var delta = _energyNextPayOutDate - DateTime.Now;
                EnergyTimerTick(delta);
                _oneSecEnergyTimerCurrent -= TIMER_TICK_STEP;
            }
        }

        /// <summary>
        /// Adds the flat StartCoinsPerPeriod to the per-period harvest, without the ad multiplier.
        /// </summary>
        public double CalculateRewardCoinsPerPeriod()
        {
            return GetHarvestedCoinsAmountPerPeriod() + _gameResourcesConfig.StartCoinsPerPeriod;
        }

        public void CollectHarvestedCoins(bool withAd = false)
        {
            RewardCoins(GetHarvestedCoinsAmountPerPeriod(withAd));
        }

        public double GetHarvestedCoinsAmountPerPeriod(bool withAd = false)
        {
            if (GameManager.instance == null)
                return 0;
            
            // Amount times VIP rate, divided by HarvestingCoinsPeriod and multiplied by the update
            // period: 1440 with rate 1, period 24 and update 1/60 gives 1; withAd then multiplies
            // by CollectCoinsRVMultiplier.
            var harvestedCoinsAmountPerPeriod =
                GameManager.instance.GetHarvestingAmout() * GetVIPCoinsRate() /
                _gameResourcesConfig.HarvestingCoinsPeriod * _gameResourcesConfig.HarvestingCoinsUpdateUIPeriod;

            if (withAd)
            {
                harvestedCoinsAmountPerPeriod *= _gameResourcesConfig.CollectCoinsRVMultiplier;
            }
            
            return harvestedCoinsAmountPerPeriod;
        }

        private int GetVIPEnergy()
        {
            if (!_userModel.IsVIPSubscribed)
                return 1;

            return _vipSubscriptionConfig.VipEnergyPerDurationMultiplier;
        }

        private float GetVIPCoinsRate()
        {
            if (!_userModel.IsVIPSubscribed)
                return 1;

            return _vipSubscriptionConfig.BoostCoinsPerMinMultiplier;
        }
    }
}
