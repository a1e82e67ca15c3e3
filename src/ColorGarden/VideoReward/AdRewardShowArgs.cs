/*
 * What AdRewardShowController plays, plus the trigger, type and value it reports.
 */
using Infra.AdVideoReward;

namespace ColorGarden.VideoReward
{
    public class AdRewardShowArgs
    {
        public AdRewardTrigger RewardTrigger;
        public AdRewardType RewardType;
        public long RewardValue;
        public IVideoReward VideoReward;
    }
}
