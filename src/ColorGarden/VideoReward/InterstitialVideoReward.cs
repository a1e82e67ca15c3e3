/*
 * Specializes the shared video reward base for interstitial videos and passes the storage and
 * video service unchanged to the base constructor.
 */
using Infra.AdVideoReward;
using Infra.Core;

namespace ColorGarden.VideoReward
{
    public class InterstitialVideoReward : VideoRewardBase<IVideoRewardResult>
    {
        /// <summary>
        /// Settable auto-property, so it starts at zero until something assigns it.
        /// </summary>
        public override int PlayCountPerDate { get; set; }

        public override IVideoRewardResult Result { get; }

        public InterstitialVideoReward(ILocalStorage localStorage, IVideoRewardService videoRewardService) : base(localStorage, videoRewardService)
        {
        }
    }
}
