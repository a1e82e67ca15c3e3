/*
 * A coroutine that rewrites a UI Text once per second with the time elapsed since startTime, shown
 * as minutes and seconds, until the coroutine is stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Utils {
    public static class TimerTextUtil {
        /// <summary>
        /// One cached WaitForSeconds is shared by every running stopwatch.
        /// </summary>
        private static readonly WaitForSeconds _waitForSecond = new WaitForSeconds(1);

        public static IEnumerator RunStopwatch(Text text, float startTime) {
            while (true) {
                // Hours are dropped by the minutes format, so an elapsed time of 3665 s shows
                // "01:05".
                var timeDifference = TimeSpan.FromSeconds(Time.time - startTime);
                text.text = timeDifference.GetMinutesFormattedTime();
                yield return _waitForSecond;
            }
        }
    }
}
