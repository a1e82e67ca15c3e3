/*
 * Popup exposing read-only tuning values: energy respawn time, reward count and cap, harvesting
 * rates, offline rate, reward and UI update periods, and starting coins for a new user.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ICheatPopup: IPopup
    {
        float EnergyRespawnTime { get; }
        int EnergyRewardCount { get; }
        int EnergyCap { get; }
        int InitHarvestingPerMin { get; }
        int HarvestingPerStar { get; }
        float HarvestingOfflineRate { get; }
        float HarvestingRewardPeriod { get; }
        float HarvestingUpdateUI { get; }
        int StartNewUserCoins { get; }
    }
}
