using Infra.AdVideoReward;
using Infra.Core;

namespace ColorGarden.VideoReward
{
    public class EnergyVideoRewardResult : IVideoRewardResult
    {
        public int EnergyRewardValue;
    }

    /// <summary>
    /// Energy for a watched video; the out-of-energy popup sets the value and the daily limit
    /// each time it opens.
    /// </summary>
    public class EnergyVideoReward : VideoRewardBase<EnergyVideoRewardResult>
    {
        public int RewardValue { get; set; }

        public override int PlayCountPerDate { get; set; }

        public override EnergyVideoRewardResult Result => new EnergyVideoRewardResult { EnergyRewardValue = RewardValue };

        public EnergyVideoReward(ILocalStorage localStorage, IVideoRewardService videoRewardService) : base(localStorage, videoRewardService)
        {
        }
    }
}
