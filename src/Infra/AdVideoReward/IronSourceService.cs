/*
 * Wraps the IronSource SDK's rewarded video behind an awaitable call. Initialize picks the app key
 * for the platform and, once it has completed, does not repeat the setup: creating a persistent
 * IronSourceEvents object, starting Soomla traceback, optionally validating integration,
 * initializing the SDK, setting the user id and subscribing to SDK and focus events. PlayVideo
 * stores a TaskCompletionSource in _playingSource, which the rewarded, show-failed and closed
 * callbacks resolve. Only the first TrySetResult counts, so a reward arriving before the delayed
 * close settles the play as true. Focus loss and restore are passed to the SDK as pause state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Infra.Core;
using Infra.Observers;
using Soomla.Traceback;
using UnityEngine;
using XLog;

namespace Infra.AdVideoReward
{
    public class IronSourceService : IVideoRewardService, IService
    {
        private readonly XLog.Logger _logger = LogManager.Default.GetLogger(nameof(IronSourceService));
        private readonly ApplicationEvents _applicationEvents;
        private readonly RewardedVideoSettings _rewardedVideoSettings;

        private bool _isInitialized;
        /// <summary>
        /// Outcome of the current play, replaced on each PlayVideo. It becomes true only through
        /// the rewarded callback, and false on show failure, unavailability, a stop, a newer play
        /// or the end of the close delay.
        /// </summary>
        private TaskCompletionSource<bool> _playingSource;
        private bool _isPaused;
        private string _ironSourceAppKey;

        /// <summary>
        /// Any SDK exception is logged and reported as not available, so it does not reach callers.
        /// </summary>
        public bool HasRewardedVideoAvailable
        {
            get
            {
                try
                {
                    return IronSource.Agent.isRewardedVideoAvailable();
                }
                catch (Exception e)
                {
                    _logger.Error($"Exception while get is RV available. e: {e}");
                }
                return false;
            }
        }

        private bool IsPaused
        {
            set
            {
                // Only a change of value reaches the SDK, so repeated focus events with the same
                // state are not forwarded.
                if (_isPaused == value)
                    return;
                _isPaused = value;
                try
                {
                    IronSource.Agent.onApplicationPause(value);
                }
                catch (Exception e)
                {
                    _logger.Error($"Exception while set onApplicationPause. e: {e}");
                }
            }
        }

        public IronSourceService(RewardedVideoSettings rewardedVideoSettings, ApplicationEvents applicationEvents)
        {
            _applicationEvents = applicationEvents;
            _rewardedVideoSettings = rewardedVideoSettings;
        }
        
        public Task Initialize(CancellationToken stopToken)
        {
            // Stopping releases a pending play as not rewarded. This registration runs on every
            // Initialize call, not just the first.
            stopToken.Register(() => { _playingSource?.TrySetResult(false); });
            // Every platform other than Android, including the editor, uses the iOS key.
            _ironSourceAppKey = Application.platform == RuntimePlatform.Android
                ? _rewardedVideoSettings.ISAndroidAppKey
                : _rewardedVideoSettings.ISIOSAppKey;
            _logger.Info(
                $"Initialize appKey: {_ironSourceAppKey} userId:{_rewardedVideoSettings.ISUserId} validate: {_rewardedVideoSettings.Validate}");
            // A call after a completed one only refreshes the key and logs; it does not initialize
            // or subscribe again.
            if (!_isInitialized)
            {
                // DontDestroyOnLoad keeps the IronSourceEvents component alive across scene loads.
                UnityEngine.Object.DontDestroyOnLoad(new GameObject("IronSourceEvents", typeof(IronSourceEvents)));
                InitializeSoomla();
                // Validate is true in debug builds only.
                if (_rewardedVideoSettings.Validate)
                {
                    IronSource.Agent.validateIntegration();
                }

                IronSource.Agent.init(_ironSourceAppKey);

                if (!string.IsNullOrEmpty(_rewardedVideoSettings.ISUserId))
                {
                    IronSource.Agent.setUserId(_rewardedVideoSettings.ISUserId);
                }
                RegisterEvents();
                _isInitialized = true;
            }
            return Task.CompletedTask;
        }

        public Task<bool> PlayVideo()
        {
            // Availability is read once, before the new source exists. An unavailable ad resolves
            // the play as false at once, without calling the SDK.
            var isAvailable = HasRewardedVideoAvailable;
            _logger.Info($"Play video isAvailable: {isAvailable}");
            // A play still pending resolves as not rewarded, so its caller is released; the new
            // source then takes the callbacks.
            _playingSource?.TrySetResult(false);
            _playingSource = new TaskCompletionSource<bool>();
            if (isAvailable)
            {
                try
                {
                    IronSource.Agent.showRewardedVideo();
                }
                catch (Exception e)
                {
                    _logger.Error($"Exception while playing video. e: {e}");
                    // A throwing show call resolves as false here instead of leaving the task
                    // pending.
                    _playingSource.TrySetResult(false);
                }
            }
            else
            {
                _playingSource.TrySetResult(false);
            }
            return _playingSource.Task;
        }

        private void RegisterEvents()
        {
            IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
            // Focus events drive the IsPaused setter, which forwards pause state to the SDK.
            _applicationEvents.FocusLost += ApplicationEventsOnFocusLost;
            _applicationEvents.FocusRestore += ApplicationEventsOnFocusRestore;
        }
        
        private void InitializeSoomla()
        {
            try
            {
                _logger.Info("Initialize Soomla");
                SoomlaTraceback.Initialize(_rewardedVideoSettings.SoomlaAppKey);
            }
            catch (Exception e)
            {
                _logger.Error("Failed to initialize Soomla Traceback: " + e.Message);
            }
        }
        
        private void ApplicationEventsOnFocusRestore()
        {
            _logger.Info("OnApplicationPause false");
            IsPaused = false;
        }

        private void ApplicationEventsOnFocusLost()
        {
            _logger.Info("OnApplicationPause true");
            IsPaused = true;
        }
        
        #region Reward Video

        private void RewardedVideoAdOpenedEvent()
        {
            _logger.Info("RewardedVideoAdOpenedEvent");
        }
        
        private void RewardedVideoAdStartedEvent()
        {
            _logger.Info("RewardedVideoAdStartedEvent");
        }
        
        private void RewardedVideoAdEndedEvent()
        {
            _logger.Info("RewardedVideoAdEndedEvent");
        }

        private void RewardedVideoAvailabilityChangedEvent(bool available)
        {
            _logger.Info("RewardedVideoAvailabilityChangedEvent");
        }

        /// <summary>
        /// As async void, it returns to the SDK at the await. The wait leaves room for a rewarded
        /// callback that follows the close: with the default 3000 ms, a reward 1 s after close
        /// makes the play true; otherwise it becomes false at 3 s.
        /// </summary>
        private async void RewardedVideoAdClosedEvent()
        {
            _logger.Info("RewardedVideoAdClosedEvent");
            // The closed play's own source: a play started during the delay is not resolved here.
            var closedSource = _playingSource;
            try
            {
                await Task.Delay(_rewardedVideoSettings.RewardVideoClosedEventDelay);
            }
            finally
            {
                // The finally block resolves the play even if Task.Delay throws, as it does for a
                // delay below -1. A source already settled true by the reward keeps true.
                closedSource?.TrySetResult(false);
            }
        }

        private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
        {
            _logger.Info("RewardedVideoAdRewardedEvent");
            // If the close delay has already settled this source as false, the reward has no
            // effect.
            _playingSource?.TrySetResult(true);
        }

        private void RewardedVideoAdShowFailedEvent(IronSourceError error)
        {
            _logger.Info("RewardedVideoAdShowFailedEvent");
            // A failed show ends the play as not rewarded.
            _playingSource?.TrySetResult(false);
        }
        
        #endregion
    }
}
