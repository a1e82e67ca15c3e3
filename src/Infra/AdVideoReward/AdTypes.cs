/*
 * Enumerates three ad kinds: interstitial, rewarded video and banner.
 */
namespace Infra.AdVideoReward
{
    public enum AdTypes
    {
        interstitial,
        rewarded_video,
        Banner
    }
}
