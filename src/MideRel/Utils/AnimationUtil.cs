/*
 * A coroutine extension that plays a named legacy Animation clip forwards or backwards at a chosen
 * speed. If a callback is given, it runs after the clip's length divided by the speed has passed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MideRel.Utils {
    public static class AnimationUtil {
        public static IEnumerator Play(this Animation animation, string animationName, bool isReversed = false, float animationSpeed = 1f, Action animationCompleteCallback = null) {
            var animationState = animation[animationName];
            animationState.speed = ((isReversed) ? -1 : 1) * animationSpeed;
            // Reversed playback starts at the clip's end with a negative speed, so it runs back to
            // zero.
            animationState.time = (isReversed) ? animationState.length : 0;
            animation.Play(animationName);
            if (animationCompleteCallback == null) yield break;
            // For example, a 2-second clip at speed 2 waits 1 second.
            yield return new WaitForSeconds(animationState.length / animationSpeed);
            animationCompleteCallback();
        }
    }
}
