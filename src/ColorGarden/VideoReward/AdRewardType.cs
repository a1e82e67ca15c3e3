/*
 * Kind of ad reward: coins, energy, or an interstitial.
 */
namespace ColorGarden.VideoReward
{
    public enum AdRewardType
    {
        Coins,
        Energy,
        Interstitial
    }
}
