using System;
using UnityEngine;

namespace Infra.GameTimers
{
    /// <summary>
    /// A stopwatch on the player loop: once started it raises OnUpdated with the time since the
    /// start, at most `frequency` times per second of real time, until Release.
    /// </summary>
    public class UnitySystemClock
    {
        private readonly float _interval;
        private GameObject _ticker;
        private float _startTime;
        private float _lastTickTime;

        public event Action<TimeSpan> OnUpdated;

        public UnitySystemClock(ushort frequency)
        {
            _interval = 1f / frequency;
        }

        public void StartStopWatch()
        {
            _startTime = _lastTickTime = Time.realtimeSinceStartup;
            // Kept across scene loads, so a clock started in a scene that unloads keeps ticking.
            _ticker = new GameObject(nameof(UnitySystemClock));
            UnityEngine.Object.DontDestroyOnLoad(_ticker);
            _ticker.AddComponent<Ticker>().Clock = this;
        }

        public void Release()
        {
            if (_ticker != null)
            {
                UnityEngine.Object.Destroy(_ticker);
                _ticker = null;
            }
        }

        private void Tick()
        {
            var now = Time.realtimeSinceStartup;
            if (now - _lastTickTime < _interval)
            {
                return;
            }

            _lastTickTime = now;
            OnUpdated?.Invoke(TimeSpan.FromSeconds(now - _startTime));
        }

        private class Ticker : MonoBehaviour
        {
            public UnitySystemClock Clock;

            private void Update()
            {
                Clock.Tick();
            }
        }
    }
}
