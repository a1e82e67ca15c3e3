/*
 * Serializable rewarded-video configuration: per-platform IronSource keys, optional user id,
 * Soomla key and close delay.
 */
using System;
using UnityEngine;

namespace Infra.AdVideoReward
{
    [Serializable]
    public class RewardedVideoSettings
    {
        public string ISAndroidAppKey;
        public string ISIOSAppKey;
        public string ISUserId;
        public string SoomlaAppKey;
        public bool Validate => Debug.isDebugBuild;
        /// <summary>
        /// Milliseconds passed to Task.Delay after the close event.
        /// </summary>
        [Tooltip("Delay before completed the video and should be rewarded")]
        public int RewardVideoClosedEventDelay = 3000;
    }
}
