using Infra.AdVideoReward;
using Infra.Core;

namespace ColorGarden.VideoReward
{
    public class CoinsVideoRewardResult : IVideoRewardResult
    {
        public float CoinsRewardValue;
    }

    /// <summary>
    /// Coins for a watched video; the out-of-coins popup sets the value and the daily limit from
    /// the last unlocked map each time it opens.
    /// </summary>
    public class CoinsVideoReward : VideoRewardBase<CoinsVideoRewardResult>
    {
        public float RewardValue { get; set; }

        public override int PlayCountPerDate { get; set; }

        public override CoinsVideoRewardResult Result => new CoinsVideoRewardResult { CoinsRewardValue = RewardValue };

        public CoinsVideoReward(ILocalStorage localStorage, IVideoRewardService videoRewardService) : base(localStorage, videoRewardService)
        {
        }
    }
}
