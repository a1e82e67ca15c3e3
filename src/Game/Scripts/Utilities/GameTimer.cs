/*
 * Coroutine helpers driven once per frame by DateTime.Now. One counts down to a date, pushing
 * formatted text each frame until it fires TimerStopped. The other fires a callback every period
 * hours and stores each next date through GameManager.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Scripts.Utilities
{
    public class GameTimer
    {
        public event Action TimerStopped;

        public IEnumerator UpdateTimerRoutine(DateTime nextUpdateDate, Action<string> updateTimer)
        {
            while (true)
            {
                // Checked before the update each frame, so a date already in the past fires
                // TimerStopped at once without calling updateTimer.
                if (nextUpdateDate <= DateTime.Now)
                {
                    TimerStopped?.Invoke();
                    yield break;
                }

                var timeSpan = nextUpdateDate - DateTime.Now;
                updateTimer.Invoke(TimeSpanUtil.GetFormattedTime(timeSpan));
                
                yield return null;
            }
        }

        public IEnumerator UpdateTimerByPeriodRoutine(DateTime nextUpdateDate, float period, Action updateTimer)
        {
            // MinValue means no stored date, so the first period of hours starts now.
            if (nextUpdateDate == DateTime.MinValue)
            {
                nextUpdateDate = DateTime.Now.AddHours(period);
            }

            while (true)
            {
                if (nextUpdateDate <= DateTime.Now)
                {
                    updateTimer?.Invoke();
                    nextUpdateDate = DateTime.Now.AddHours(period);
                    // Stores the next date through the game manager singleton; the loop never
                    // exits, so the caller must stop the coroutine.
                    GameManager.instance.UpdateLastAccumulationCoinsDate(nextUpdateDate);
                }
                yield return null;
            }
        }
    }
}
