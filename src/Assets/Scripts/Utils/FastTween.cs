/*
 * Coroutine tweens that report an eased value to a callback once per frame and then call a
 * completion action. The float overload does the timing. It advances elapsed time by scaled or
 * unscaled frame delta, evaluates the chosen easing between the endpoints, and finishes with an
 * exact call at the end value. The int, Vector2, Vector3, Color and image-fade overloads each run
 * that float tween and convert its output into their own type.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Utils
{
    public static class FastTween
    {
        public static IEnumerator Tween(int from, int to, float time, System.Action<int> progressCallback, TweenEases.EaseType easeType = TweenEases.EaseType.linear, System.Action completeCallback = null)
        {
            if ((progressCallback == null && completeCallback == null) || time <= 0f) yield break;

            // Starts at -1 so the first truncated value is reported; after that the callback fires
            // only when the integer part changes, so tweening 0 to 3 reports 0, 1, 2 and finally
            // 3.
            float lastValue = -1;

            yield return Tween((float)from, (float)to, time,
                f =>
                {
                    int roundedF = (int)f;
                    if (roundedF == lastValue) return;

                    progressCallback.SafeInvoke(roundedF);
                    lastValue = roundedF;
                },
                easeType, completeCallback, false);
        }

        public static IEnumerator Tween(float from, float to, float time, System.Action<float> progressCallback, TweenEases.EaseType easeType = TweenEases.EaseType.linear, System.Action completeCallback = null, bool ignoreTimeScale = false)
        {
            if ((progressCallback == null && completeCallback == null) || time <= 0f) yield break;

            // An infinite duration would keep the loop below running forever, so it is rejected
            // with a warning instead.
            if (float.IsPositiveInfinity(time))
            {
                const string MESSAGE_ERROR = "Attempted to tween with positive infinity time!";
                Debug.LogWarning(MESSAGE_ERROR);
                yield break;
            }
            float currentTime = 0f;
            while (currentTime < time)
            {
                // The first frame reports percent 0, and the loop exits before percent reaches 1.
                // For example, time 1 with 0.4 s frames reports 0, 0.4 and 0.8, and then the clamp
                // sets elapsed time to 1.
                float percent = currentTime / time;

                var easingFunction = TweenEases.GetEasingFunction(easeType);
                progressCallback.SafeInvoke(easingFunction(from, to, percent));
                yield return null;

                // Clamping to the duration stops elapsed time from overshooting, so the loop ends
                // exactly when the duration is used up.
                currentTime = Mathf.Clamp(currentTime + GetDeltaTime(ignoreTimeScale), 0f, time);
            }
            // The end value is sent explicitly because the loop never evaluates the easing at
            // percent 1.
            progressCallback.SafeInvoke(to);
            completeCallback.SafeInvoke();
        }

        private static float GetDeltaTime(bool ignoreTimeScale)
        {
            if (ignoreTimeScale)
                return Time.unscaledDeltaTime;

            return Time.deltaTime;
        }

        public static IEnumerator Tween(Vector2 from, Vector2 to, float time, System.Action<Vector2> progressCallback, TweenEases.EaseType easeType = TweenEases.EaseType.linear, System.Action completeCallback = null)
        {
            if ((progressCallback == null && completeCallback == null) || time <= 0f) yield break;

            // Tweening from 0 to 1 and then lerping applies the easing to the whole vector.
            // Vector2.Lerp clamps its factor to 0–1, so any easing that overshoots is cut off at
            // the endpoints.
            yield return Tween(0f, 1f, time,
                (progress) =>
                {
                    progressCallback.SafeInvoke(Vector2.Lerp(from, to, progress));
                },
                easeType, completeCallback, false);
        }

        public static IEnumerator Tween(Vector3 from, Vector3 to, float time, System.Action<Vector3> progressCallback, TweenEases.EaseType easeType = TweenEases.EaseType.linear, System.Action completeCallback = null)
        {
            if ((progressCallback == null && completeCallback == null) || time <= 0f) yield break;

            yield return Tween(0f, 1f, time,
                (progress) =>
                {
                    progressCallback.SafeInvoke(Vector3.Lerp(from, to, progress));
                },
                easeType, completeCallback, false);
        }

        public static IEnumerator Tween(Color from, Color to, float time, System.Action<Color> progressCallback, TweenEases.EaseType easeType = TweenEases.EaseType.linear, System.Action completeCallback = null)
        {
            if ((progressCallback == null && completeCallback == null) || time <= 0f) yield break;

            // Color.Lerp also clamps its factor, so the same endpoint cut-off applies to each
            // channel.
            yield return Tween(0f, 1f, time,
                (progress) =>
                {
                    progressCallback.SafeInvoke(Color.Lerp(from, to, progress));
                },
                easeType, completeCallback, false);
        }

        public static IEnumerator FadeUiImage(Image image, float from = 1, float to = 0f, float time = 1f, TweenEases.EaseType easeType = TweenEases.EaseType.linear,
            System.Action completeCallback = null, bool ignoreTimescale = false)
        {
            // Unlike the other overloads there is no callback check, because the alpha writer
            // passed below always exists.
            if (time <= 0f) yield break;

            // The colour is read only once here, so the fade writes only alpha and keeps the other
            // channels as they were at the start, even if something else changes them during the
            // fade.
            Color imageColor = image.color;
            imageColor.a = from;

            yield return Tween(
                from, to, time,
                (f) =>
                {
                    imageColor.a = f;
                    image.color = imageColor;
                },
                easeType, completeCallback, ignoreTimescale
            );
        }
    }
}
