using ColorGarden.Initialization.Service.Analyticks;
using Infra.AdVideoReward;
using Infra.Controllers.Core;

namespace ColorGarden.VideoReward
{
    /// <summary>
    /// Plays the ad of the given reward and completes true only when the reward was earned.
    /// A rewarded video needs its daily limit and an available video; an interstitial has no
    /// limit and needs only an available video.
    /// </summary>
    public class AdRewardShowController : ControllerWithResultBase<bool>
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IVideoRewardService _videoRewardService;
        private AdRewardShowArgs _args;

        public AdRewardShowController(IAnalyticsService analyticsService, IVideoRewardService videoRewardService, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _analyticsService = analyticsService;
            _videoRewardService = videoRewardService;
        }

        protected override void SetArg(object arg)
        {
            _args = (AdRewardShowArgs)arg;
        }

        protected override async void OnStart()
        {
            var isInterstitial = _args.RewardType == AdRewardType.Interstitial;
            var canPlay = isInterstitial ? _videoRewardService.HasRewardedVideoAvailable : _args.VideoReward.CanPlayVideo;
            if (!canPlay)
            {
                Complete(false);
                return;
            }

            var triggeredBy = _args.RewardTrigger.ToString();
            if (isInterstitial)
                _analyticsService.SendAdShownEvent();
            else
                _analyticsService.SendRVShownEvent(triggeredBy);

            var rewarded = await _args.VideoReward.ShowVideo();
            if (rewarded && !isInterstitial)
                _analyticsService.SendRVCompletedEvent(triggeredBy, _args.RewardValue, _args.RewardType.ToString());
            Complete(rewarded);
        }
    }
}
