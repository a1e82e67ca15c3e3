// Stand-in for the LeanTween tweening library: tweens of a value, a scale or a local X position
// that really move over frames (scaled time), driven by the Update of a hidden object kept across
// scenes, calling onUpdate each frame and onComplete at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static LeanTween _runner;

    public static LTDescr value(GameObject gameObject, float from, float to, float time) =>
        Add(gameObject, time, (descr, ratio) => descr.OnUpdateFloat?.Invoke(from + (to - from) * ratio));

    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time) =>
        Add(gameObject, time, (descr, ratio) => descr.OnUpdateVector2?.Invoke(from + (to - from) * ratio));

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        // The start scale is read when scale is called, but LeanTween reads it when the tween
        // first updates. So a scale set before that update is the start there and is ignored as
        // the start here. moveLocalX does the same with x.
        var from = gameObject.transform.localScale;
        return Add(gameObject, time, (descr, ratio) => gameObject.transform.localScale = from + (to - from) * ratio);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var from = gameObject.transform.localPosition.x;
        return Add(gameObject, time, (descr, ratio) =>
        {
            var position = gameObject.transform.localPosition;
            position.x = from + (to - from) * ratio;
            gameObject.transform.localPosition = position;
        });
    }

    /// <summary>Stops every tween on this object without completing it.</summary>
    public static void cancel(GameObject gameObject) => _tweens.RemoveAll(t => t.GameObject == gameObject);

    private static LTDescr Add(GameObject gameObject, float time, Action<LTDescr, float> apply)
    {
        if (!_runner)
        {
            var runnerObject = new GameObject("~LeanTween");
            DontDestroyOnLoad(runnerObject);
            _runner = runnerObject.AddComponent<LeanTween>();
            _tweens.Clear();
        }

        var descr = new LTDescr(gameObject, time, apply);
        _tweens.Add(descr);
        return descr;
    }

    private void Update()
    {
        foreach (var descr in _tweens.ToArray())
        {
            if (!_tweens.Contains(descr)) continue;
            // A tween whose object was destroyed stops, as the library's does.
            if (!descr.GameObject)
            {
                _tweens.Remove(descr);
                continue;
            }

            if (descr.Step(Time.deltaTime)) _tweens.Remove(descr);
        }
    }
}

public class LTDescr
{
    internal readonly GameObject GameObject;
    internal Action<float> OnUpdateFloat;
    internal Action<Vector2> OnUpdateVector2;

    private readonly float _time;
    private readonly Action<LTDescr, float> _apply;
    private Func<float, float> _ease = t => t;
    private Action _onComplete;
    private float _passed;

    internal LTDescr(GameObject gameObject, float time, Action<LTDescr, float> apply)
    {
        GameObject = gameObject;
        _time = time;
        _apply = apply;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate) { OnUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector2> onUpdate) { OnUpdateVector2 = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { _onComplete = onComplete; return this; }

    public LTDescr setEaseInOutQuad() => Ease(t => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t));
    public LTDescr setEaseInOutCubic() => Ease(t => t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t));
    public LTDescr setEaseInCirc() => Ease(t => 1f - MathF.Sqrt(1f - t * t));
    public LTDescr setEaseOutCirc() => Ease(t => MathF.Sqrt(1f - (t - 1f) * (t - 1f)));

    public LTDescr setEaseOutBack() => Ease(t =>
    {
        const float overshoot = 1.70158f;
        t -= 1f;
        return t * t * ((overshoot + 1f) * t + overshoot) + 1f;
    });

    public LTDescr setEaseOutElastic() => Ease(t =>
        t <= 0f || t >= 1f ? t : MathF.Pow(2f, -10f * t) * MathF.Sin((t - 0.075f) * (2f * MathF.PI) / 0.3f) + 1f);

    private LTDescr Ease(Func<float, float> ease) { _ease = ease; return this; }

    /// <summary>Advances the tween; returns true once it has reached its end.</summary>
    internal bool Step(float deltaTime)
    {
        _passed += deltaTime;
        var ratio = _time <= 0f ? 1f : Math.Min(_passed / _time, 1f);
        _apply(this, ratio >= 1f ? 1f : _ease(ratio));
        if (ratio < 1f) return false;

        _onComplete?.Invoke();
        return true;
    }
}
