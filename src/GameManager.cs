using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using ColorGarden;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI;
using Infra.AtoB;
using Zenject;

/// <summary>
/// The player's economy and progress as the scene uses them: coins, energy, stars, harvest,
/// rewarded-video limits per map, notify-me, rate-us, block state and last map. Each change is
/// saved at once; the events announce the changes their listeners act on.
/// </summary>
public class GameManager : MonoSingleton<GameManager>, IGameManager
{
    [Inject] private ITileProgressView _tileProgressView;

    /// <summary>
    /// Energy type, trigger and the new amount.
    /// </summary>
    public event Action<string, string, int> UpdatedEnergyAmount;
    public event Action VipPurchaseCompleted;
    /// <summary>
    /// One per star won, carrying its flight to the tile progress bar.
    /// </summary>
    public event Action<AtoBDataBase> AnimateStars;
    public event Action UpgradeGameResources;
    public event Action ResetBoost;
    public event Action<int> DoAddStars;
    /// <summary>
    /// Raised when the game comes back from the background, so timed income is settled again.
    /// </summary>
    public event Action DoSyncEconomy;

    private PlayerProgressData Data => PlayerProgression.GetPlayerProgress();

    public int StarsCollected => Data.StarsCollected;

    public int GetAllStars()
    {
        return Data.StarsCollected;
    }

    public PaidCoins GetPaidCoins()
    {
        return Data.GameWealth.PaidCoins;
    }

    public double GetPaidCoinsAmount()
    {
        return Data.GameWealth.PaidCoins.Amount;
    }

    public BlockEnergy GetBlockEnergy()
    {
        return Data.GameWealth.BlockEnergy;
    }

    /// <summary>
    /// Harvest coins per harvest period: the sum over every tile of what its stars earn.
    /// </summary>
    public double GetHarvestingAmout()
    {
        return Data.TilesPersistency.TileDictionary.Values.Sum(t => t.StarsHarvestingAmount);
    }

    public void UpdateCoinsAmount(double coinsAmount)
    {
        Data.GameWealth.PaidCoins.Amount = coinsAmount;
        Save();
    }

    public void RewardCoinsAmount(double coinsAmount)
    {
        Data.GameWealth.PaidCoins.Amount += coinsAmount;
        Save();
    }

    public void UpdateLastAccumulationCoinsDate(DateTime nextHarvestDate)
    {
        Data.GameWealth.PaidCoins.LastAccumulationCoinsDate = nextHarvestDate;
        Save();
    }

    /// <summary>
    /// Sets the energy amount; announce false keeps UpdatedEnergyAmount quiet, for a change that
    /// is announced later by the call that shows it.
    /// </summary>
    public void UpdateBlockEnergyAmount(int energyAmount, BlockEnergyType blockEnergyType, string triggeredBy,
        bool announce = true)
    {
        Data.GameWealth.BlockEnergy.Amount = energyAmount;
        Save();

        if (announce)
        {
            UpdatedEnergyAmount?.Invoke(blockEnergyType.ToString(), triggeredBy, energyAmount);
        }
    }

    public void UpdateBlockEnergyTimer(DateTime nextEnergyDate)
    {
        Data.GameWealth.BlockEnergy.UpdateDate = nextEnergyDate;
        Save();
    }

    /// <summary>
    /// Subscribing upgrades the resources, then completes the VIP purchase; unsubscribing resets
    /// the boost.
    /// </summary>
    public void SetSubscription(bool subscribed)
    {
        Data.IsSubscribed = subscribed;
        Save();

        if (subscribed)
        {
            UpgradeGameResources?.Invoke();
            VipPurchaseCompleted?.Invoke();
        }
        else
        {
            ResetBoost?.Invoke();
        }
    }

    public int GetEnergyRVCounter(string mapId) => ValueOf(Data.EnergyRVCounters, mapId);

    public void UpdateEnergyRVCounter(int count, string mapId) => SetCounter(Data.EnergyRVCounters, count, mapId);

    public DateTime GetNextRVEnergyDate(string mapId) => ValueOf(Data.NextEnergyRVDates, mapId);

    public void UpdateNextEnergyRVDate(DateTime nextDate, string mapId) =>
        SetNextDate(Data.NextEnergyRVDates, Data.EnergyRVCounters, nextDate, mapId);

    public bool IsEnergyRVAvailable(string mapId)
    {
        return GetNextRVEnergyDate(mapId) <= DateTime.Now;
    }

    public int GetCoinsRVCounter(string mapId) => ValueOf(Data.CoinsRVCounters, mapId);

    public void UpdateCoinsRVCounter(int count, string mapId) => SetCounter(Data.CoinsRVCounters, count, mapId);

    public DateTime GetNextRVCoinsDate(string mapId) => ValueOf(Data.NextCoinsRVDates, mapId);

    public void UpdateNextCoinsRVDate(DateTime nextDate, string mapId) =>
        SetNextDate(Data.NextCoinsRVDates, Data.CoinsRVCounters, nextDate, mapId);

    public bool IsCoinsRVAvailable(string mapId)
    {
        return GetNextRVCoinsDate(mapId) <= DateTime.Now;
    }

    /// <summary>The map's value, or the default for a map not seen yet.</summary>
    private static T ValueOf<T>(Dictionary<string, T> values, string mapId)
    {
        values.TryGetValue(mapId, out T value);
        return value;
    }

    private void SetCounter(Dictionary<string, int> counters, int count, string mapId)
    {
        counters[mapId] = count;
        Save();
    }

    /// <summary>
    /// Starts the wait after the day's last video: the counter starts again from zero.
    /// </summary>
    private void SetNextDate(Dictionary<string, DateTime> dates, Dictionary<string, int> counters, DateTime nextDate, string mapId)
    {
        dates[mapId] = nextDate;
        SetCounter(counters, 0, mapId);
    }

    public bool GetIsNotifyMe()
    {
        return Data.IsNotifyMe;
    }

    public void UpdateIsNotifyMe(bool isNotifyMe)
    {
        Data.IsNotifyMe = isNotifyMe;
        Save();
    }

    /// <summary>
    /// The rate-us popup is offered once.
    /// </summary>
    public bool NeedToShowRateUsPopup()
    {
        return !Data.RateUsShown;
    }

    public void SaveRateUsStatus()
    {
        Data.RateUsShown = true;
        Save();
    }

    /// <summary>
    /// Records the coloured block and the row the tile has reached, and keeps the tile.
    /// </summary>
    public void SaveBlockState(TileState tileState, TileBlockView block, int completedHeight)
    {
        if (!tileState.ContainsBlock(block.Coord))
        {
            tileState.BlocksAlreadyDrawn.Add(block.Coord);
        }

        tileState.CompletedHight = completedHeight;
        Data.TilesPersistency.AddTile(tileState);
        Save();
    }

    public void SaveLastMapLoaded(string mapId)
    {
        Data.LastMapPlayed = mapId;
        Save();
    }

    protected override void InternalInit()
    {
        GameLogic.StarsPrizeReached += OnStarsPrizeReached;
    }

    protected override void InternalOnDestroy()
    {
        GameLogic.StarsPrizeReached -= OnStarsPrizeReached;
    }

    private void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            DoSyncEconomy?.Invoke();
        }
    }

    /// <summary>
    /// Raised before the tile's earned stars are updated, so the stars won fill the progress bar
    /// from the first one not yet earned.
    /// </summary>
    private void OnStarsPrizeReached(int amount, TileBlockView lastBlock)
    {
        int earnedStars = GameLogic.instance.GameModel.CurrentLevelState.EarnedStars;
        for (int i = 0; i < amount; i++)
        {
            AnimateStars?.Invoke(_tileProgressView.PrepareDataToAnimate(earnedStars + i, lastBlock.transform));
        }
    }

    /// <summary>
    /// Every save carries a newer cached id, as the game model's saves do.
    /// </summary>
    private void Save()
    {
        Data.CachedId++;
        PlayerProgression.SavePlayerProgress();
    }
}
