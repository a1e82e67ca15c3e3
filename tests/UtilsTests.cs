/*
 * Checks helper utilities. UtilsTests covers time, string, delegate and JSON helpers without the
 * engine. EngineUtilsTests, in the "Engine" collection, installs and resets EnginePlayer before
 * each test and advances frames with EnginePlayer.Frame and RunFor to drive pooling, tweening,
 * text, appearance, particle and animator-trigger helpers. SetField sets non-public fields by name
 * to configure components before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Sound;
using Assets.Scripts.UI;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.Animation.StateMachineTriggers;
using Assets.Scripts.Utils.ObjectPool;
using Infra.Utils;
using MideRel.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UtilsTests
{
    [Fact]
    public void TimeSpanUtil_FoldsDaysIntoHours()
    {
        // 1 day 2 h 3 m 4 s folds into 26 hours; the minutes format drops the hours and gives
        // "03:04".
        var time = new TimeSpan(1, 2, 3, 4);
        Assert.Equal("26:03:04", time.GetFormattedTime());
        Assert.Equal("26h 03m", time.GetLetterFormattedTime());
        // 307 s is 5 m 7 s; under an hour the letter format shows minutes and seconds, with two
        // spaces between.
        Assert.Equal("05m  07s", TimeSpan.FromSeconds(307).GetLetterFormattedTime());
        Assert.Equal("03:04", time.GetMinutesFormattedTime());
        // 2.9 s becomes 2 s: the fraction is dropped, not rounded.
        Assert.Equal(TimeSpan.FromSeconds(2), 2.9f.AsTimeSpanFromSeconds());
    }

    [Fact]
    public void StringUtil_SplitsCapsAndAddsOrdinals()
    {
        // A separator goes before every capital but the first, so "HPBar" becomes "H P Bar".
        Assert.Equal("H P Bar", StringUtil.InsertCharacterBeforeCaps("HPBar", " "));
        // 21 takes "st", while 112 takes "th" like the teens.
        Assert.Equal("21st", StringUtil.AddOrdinalToNumber(21));
        Assert.Equal("112th", StringUtil.AddOrdinalToNumber(112));
    }

    [Fact]
    public void SafeInvoke_IsolatesThrowingSubscriber()
    {
        var calls = 0;
        // The first subscriber throws; SafeInvoke still calls the second, so calls reaches 1.
        Action<int> action = _ => throw new InvalidOperationException();
        action += value => calls += value;

        action.SafeInvoke(1);
        Assert.Equal(1, calls);
        // With false as the second argument the exception is passed on, wrapped in
        // TargetInvocationException.
        Assert.Throws<TargetInvocationException>(() => action.SafeInvoke(1, false));
    }

    /// <summary>
    /// Public fields only, serialized by JsonUtils, two-dimensional array included.
    /// </summary>
    public class Grid
    {
        public string Name;
        public int[,] Cells;
    }

    [Fact]
    public void JsonUtils_RoundTripsTwoDimensionalArray()
    {
        // A 3 by 2 array, three rows of two, so Cells[2,1] is the 6.
        var json = JsonUtils.SerializeObject(new Grid { Name = "g", Cells = new[,] { { 1, 2 }, { 3, 4 }, { 5, 6 } } });
        var grid = JsonUtils.DeserializeJson<Grid>(json);

        Assert.Equal("g", grid.Name);
        Assert.Equal(3, grid.Cells.GetLength(0));
        Assert.Equal(6, grid.Cells[2, 1]);
        // Malformed JSON gives null instead of an exception.
        Assert.Null(JsonUtils.DeserializeJson<Grid>("{ not json"));
    }
}

[Collection("Engine")]
public class EngineUtilsTests
{
    /// <summary>
    /// Runs before every test, so each one starts on a reset engine.
    /// </summary>
    public EngineUtilsTests()
    {
        EnginePlayer.Install();
        EnginePlayer.Reset();
    }

    /// <summary>
    /// GetField returns null for a wrong name, and the call then fails with NullReferenceException.
    /// </summary>
    private static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    [Fact]
    public void JsonUtil_DeserializeAsync_ResolvesThreeDimensionalArrayOnLaterFrame()
    {
        int[,,] result = null;
        // The result arrives through Done on a later frame; the loop runs up to 200 frames, 5 ms
        // apart, and stops once the result is set.
        JsonUtil.DeserializeAsync<int[,,]>("[[[1,2]],[[3,4]]]", true).Done(value => result = value);

        for (var i = 0; i < 200 && result == null; i++)
        {
            System.Threading.Thread.Sleep(5);
            EnginePlayer.Frame();
        }

        // [1,0,1] is the second outer array, its only middle array, second value: 4.
        Assert.Equal(4, result[1, 0, 1]);
    }

    [Fact]
    public void ObjectPool_ReusesOneShotSourceAfterItsClip()
    {
        var prefab = EnginePlayer.Prefab("sfx");
        prefab.AddComponent<AudioSource>();
        var pool = ObjectPool<OneShotAudioSource>.GetOrCreatePool(prefab.AddComponent<OneShotAudioSource>(), 1);

        var first = pool.Get();
        first.PlayOneShot(new AudioClip("beep", 0.1f), Vector3.zero, 1f, 1f);
        // While the first source plays its 0.1 s clip, Get hands out a different one.
        Assert.NotSame(first, pool.Get());

        EnginePlayer.RunFor(0.2f);
        // 0.2 s is past the clip's 0.1 s; the source has deactivated, and Get returns it again.
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(first, pool.Get());
    }

    [Fact]
    public void FastTween_ReachesEndValueOverFrames()
    {
        var values = new List<float>();
        var completed = false;
        // ContextBehavior hosts the coroutine; the tween runs from 0 to 10 over 0.5 s with
        // ease-out and sets completed at the end.
        var host = new GameObject("host").AddComponent<ContextBehavior>();
        host.StartCoroutine(FastTween.Tween(0f, 10f, 0.5f, values.Add, TweenEases.EaseType.easeOutQuad, () => completed = true));

        EnginePlayer.Frame();
        // One frame is not enough to finish.
        Assert.False(completed);
        EnginePlayer.RunFor(1f);

        Assert.True(completed);
        Assert.Equal(10f, values[^1]);
        // After a second the last value is exactly 10, and more than ten values were reported
        // along the way.
        Assert.True(values.Count > 10);
    }

    [Fact]
    public void TextAdapter_WritesToTmpAndUguiText()
    {
        var tmpObject = new GameObject("tmp");
        var tmp = tmpObject.AddComponent<TextMeshProUGUI>();
        // The adapter writes to whichever text component shares its object: TextMeshProUGUI here,
        // Text below, colour included.
        tmpObject.AddComponent<TextAdapter>().text = "12";
        var uguiObject = new GameObject("ugui");
        var ugui = uguiObject.AddComponent<Text>();
        var adapter = uguiObject.AddComponent<TextAdapter>();
        adapter.text = "34";
        adapter.color = new Color(1f, 0f, 0f, 1f);

        Assert.Equal("12", tmp.text);
        Assert.Equal("34", ugui.text);
        Assert.Equal(new Color(1f, 0f, 0f, 1f), ugui.color);
        // With neither component present, reading text throws exactly Exception, since
        // Assert.Throws checks the exact type.
        Assert.Throws<Exception>(() => new GameObject("none").AddComponent<TextAdapter>().text);
    }

    [Fact]
    public void UIAppearance_InRectMode_StartsAtTheHiddenPosition_AndShowsAtTheLayoutOne()
    {
        var panel = new GameObject("panel");
        // The panel stays inactive while the component and its fields are set, so Unity defers
        // Awake until SetActive(true) and the component starts with _moveOnRect and
        // _pivotOffScreen in place.
        panel.SetActive(false);
        var rect = (RectTransform)panel.transform;
        rect.anchoredPosition = new Vector2(0, 120);
        var appearance = panel.AddComponent<UIAppearance>();
        SetField(appearance, "_moveOnRect", true);
        SetField(appearance, "_pivotOffScreen", new Vector2(0, -500));
        panel.SetActive(true);

        // On activation the rect moves to the off-screen offset and the pivot is centred.
        Assert.Equal(new Vector2(0, -500), rect.anchoredPosition);
        Assert.Equal(new Vector2(0.5f, 0.5f), rect.pivot);
        appearance.Show(true, false);
        // Show restores the 120 set before activation.
        Assert.Equal(new Vector2(0, 120), rect.anchoredPosition);
    }

    [Fact]
    public void TextParticleSystem_EmitsAndReturnsParticle()
    {
        var prefab = EnginePlayer.Prefab("particle");
        var prefabText = prefab.AddComponent<TextMeshProUGUI>();
        var particlePrefab = prefab.AddComponent<Assets._3rd_Party.MideRel.UI.TextParticle>();
        // The prefab's TextParticle writes to its own TMP text, the system spawns from that
        // prefab, and one frame lets the system start.
        SetField(particlePrefab, "_text", prefabText);
        var system = new GameObject("texts").AddComponent<TextParticleSystem>();
        SetField(system, "_textPrefab", particlePrefab);
        EnginePlayer.Frame();

        // "+5" is emitted with an upward vector; a frame later the text, found by its string, sits
        // above the origin.
        system.Emit(Vector3.zero, "+5", new Vector3(0f, 1f, 0f), 0.5f, false);
        EnginePlayer.Frame();
        var text = UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Single(t => t.text == "+5");
        Assert.Equal("+5", text.text);
        Assert.True(text.transform.position.y > 0f);
        EnginePlayer.RunFor(1f);
        // After another second it is deactivated.
        Assert.False(text.gameObject.activeSelf);
    }

    [Fact]
    public void AnimatorTriggersController_CallsOnlyItsState()
    {
        var animator = new GameObject("anim").AddComponent<Animator>();
        var behaviour = ScriptableObject.CreateInstance<AnimatorStateTriggerBehaviour>();
        SetField(behaviour, "_stateName", "Open");
        // The behaviour on the animator carries the state name "Open"; the controller links its
        // data for "Open" to the enter and exit callbacks.
        animator.behaviours.Add(behaviour);
        int entered = 0, exited = 0;
        var controller = new AnimatorTriggersController(animator,
            new[] { new AnimatorStateTriggerData("Open", () => entered++, () => exited++) });

        animator.Play("Idle");
        animator.Play("Open");
        // Idle, Open, Idle gives one enter and one exit of Open; Idle has no callbacks.
        animator.Play("Idle");
        controller.Dispose();
        // After Dispose, entering Open again calls nothing, so entered stays 1.
        animator.Play("Open");

        Assert.Equal(1, entered);
        Assert.Equal(1, exited);
    }
}
