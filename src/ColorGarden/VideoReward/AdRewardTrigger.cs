/*
 * What prompted an ad reward: running out of coins or of energy.
 */
namespace ColorGarden.VideoReward
{
    public enum AdRewardTrigger
    {
        OutOfCoins,
        OutOfEnergy
    }
}
