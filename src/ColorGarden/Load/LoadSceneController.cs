/*
 * Loads the lobby scene additively while the load scene is active, holding activation back until
 * loading reaches 0.9 and polling progress on each clock tick. When the load finishes it logs the
 * elapsed time, unloads the load scene and completes; if another scene is already active, it
 * completes straight away.
 */
using System;
using Infra.Controllers.Core;
using Infra.GameTimers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ColorGarden.Load
{
    public class LoadSceneController : ControllerWithResultBase<LoadResult>
    {
        private UnitySystemClock _timer;
        private AsyncOperation _async;

        public LoadSceneController(ControllerFactory controllerFactory) : base(controllerFactory)
        {
            const ushort timerFrequency = 30;
            // The clock drives OnTimerUpdate through its OnUpdated event, which AddEventHandlers
            // subscribes.
            _timer = new UnitySystemClock(timerFrequency);
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            _timer.OnUpdated += OnTimerUpdate;
        }

        protected override void RemoveEventHandlers()
        {
            base.RemoveEventHandlers();
            _timer.OnUpdated -= OnTimerUpdate;
        }

        protected override void OnStart()
        {
            if (SceneManager.GetActiveScene().buildIndex == (int)SceneIndices.Load)
            {
                _timer.StartStopWatch();
                _async = SceneManager.LoadSceneAsync((int)SceneIndices.Lobby, LoadSceneMode.Additive);
                // With activation off, Unity holds progress at 0.9, which the timer handler checks
                // before letting the scene activate.
                _async.allowSceneActivation = false;
            }
            else
            {
                Complete(new LoadResult(this));
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            _timer.Release();
            _async = null;
        }

        private void OnTimerUpdate(TimeSpan timeSpent)
        {
            // The field is null before a load has started and after OnStop, so ticks in those
            // states do nothing.
            if (_async == null)
            {
                return;
            }

            if (Mathf.Approximately(_async.progress, 0.9f) && !_async.allowSceneActivation)
            {
                _async.allowSceneActivation = true;
            }

            if (_async.isDone)
            {
                Complete(timeSpent);
            }
        }

        private void Complete(TimeSpan timeSpent)
        {
            Logger.Debug($"Loading takes {timeSpent.TotalMilliseconds} ms");

            // Unsubscribing first keeps later ticks, while isDone stays true, from completing a
            // second time; for example, 1.5 s elapsed is logged as 1500 ms.
            _timer.OnUpdated -= OnTimerUpdate;
            SceneManager.UnloadSceneAsync((int)SceneIndices.Load);

            Complete(new LoadResult(this));
        }
    }
}
