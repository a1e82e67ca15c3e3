namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Easing curves for FastTween: each maps a progress value in [0, 1] to a value between start
    /// and end. easeOutBack overshoots the end before settling on it.
    /// </summary>
    public static class TweenEases
    {
        public enum EaseType
        {
            linear,
            easeInQuad,
            easeOutQuad,
            easeInOutQuad,
            easeOutBack
        }

        public delegate float EasingFunction(float start, float end, float value);

        public static EasingFunction GetEasingFunction(EaseType easeType)
        {
            switch (easeType)
            {
                case EaseType.easeInQuad: return (s, e, v) => s + (e - s) * v * v;
                case EaseType.easeOutQuad: return (s, e, v) => s + (e - s) * v * (2f - v);
                case EaseType.easeInOutQuad: return (s, e, v) => s + (e - s) * (v < 0.5f ? 2f * v * v : 1f - 2f * (1f - v) * (1f - v));
                case EaseType.easeOutBack: return (s, e, v) => s + (e - s) * (1f + 2.70158f * (v - 1f) * (v - 1f) * (v - 1f) + 1.70158f * (v - 1f) * (v - 1f));
                default: return (s, e, v) => s + (e - s) * v;
            }
        }
    }
}
