/*
 * Waits for a WWW request to finish or report an error, checking once per frame. With a positive
 * timeout, it stops quietly after that many seconds of scaled game time.
 */
using System.Collections;
using UnityEngine;

namespace SimplifiedAnalytics.Utils
{
    public static class WWWUtil
    {
        public static IEnumerator WaitForWWW(WWW www, float timeout = 0)
        {
            if (www == null)
            {
                yield break;
            }

            var absoluteTimeout = Time.time + timeout;

            while (!www.isDone && www.error == null)
            {
                if (timeout > 0 && Time.time > absoluteTimeout)
                    yield break;

                yield return null;
            }
        }
    }
}
