/*
 * Base for a rewarded-video offer limited to PlayCountPerDate plays per local day. CanPlayVideo
 * needs today's stored count below the cap and an available ad. ShowVideo plays through
 * IVideoRewardService and raises today's count only when the play returns true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Infra.Core;

namespace Infra.AdVideoReward
{
    public abstract class VideoRewardBase<TResult> : IVideoReward where TResult : IVideoRewardResult
    {
        private readonly ILocalStorage _localStorage;
        private readonly IVideoRewardService _videoRewardService;

        /// <summary>
        /// Defaults to the concrete type's name, so each subclass keeps its own count.
        /// </summary>
        protected virtual string PlayCountPerDateKey => GetType().Name + "_PlayCountPerDateKey";

        public abstract int PlayCountPerDate { get; set; }
        public abstract TResult Result { get; }

        protected VideoRewardBase(ILocalStorage localStorage, IVideoRewardService videoRewardService)
        {
            _localStorage = localStorage;
            _videoRewardService = videoRewardService;
        }

        public virtual bool CanPlayVideo => CountCurrentDate < PlayCountPerDate && HasRewardedVideoAvailable;
        protected bool HasRewardedVideoAvailable => _videoRewardService.HasRewardedVideoAvailable;

        public async Task<bool> ShowVideo()
        {
            var result = await _videoRewardService.PlayVideo();
            if (result)
            {
                IncreasePlayCount();
            }

            return result;
        }

        /// <summary>
        /// Uses the local date, so a new day finds no entry and counts from 0.
        /// </summary>
        private int CountCurrentDate => GetDateCount(DateTime.Now.Date);

        private int IncreasePlayCount()
        {
            var date = DateTime.Now.Date;
            var newCount = GetDateCount(date) + 1;
            // Saves a dictionary holding only today, discarding earlier dates. For example, a
            // stored {yesterday: 2} becomes {today: 1} after today's first reward.
            _localStorage.SetData(PlayCountPerDateKey, new Dictionary<DateTime, int>
            {
                [date] = newCount
            });
            return newCount;
        }

        private int GetDateCount(DateTime date)
        {
            // Missing data reads as an empty dictionary, which gives a count of 0.
            var dictionary = _localStorage.GetData<Dictionary<DateTime, int>>(PlayCountPerDateKey) ?? new Dictionary<DateTime, int>();
            if (dictionary.ContainsKey(date))
            {
                return dictionary[date];
            }

            return 0;
        }
    }
}
