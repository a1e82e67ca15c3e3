/*
 * Tests the rewarded and interstitial video flow from start to finish. Each test instance points
 * GAME_DATA_PATH at a new temporary folder and builds a container holding an IronSourceService
 * started on a cancellation token, a proxy that records analytics calls, local storage, the
 * controller factory and the reward types. A test starts an AdRewardShowController with a reward,
 * runs engine frames, then checks the controller's Completion result, the recorded calls and
 * whether a new reward may still play. The "Engine" collection keeps these tests from running in
 * parallel with the other classes in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.VideoReward;
using Infra.AdVideoReward;
using Infra.Controllers.Core;
using Infra.Core;
using Infra.Observers;
using UnityEngine;
using Xunit;
using Zenject;

[Collection("Engine")]
public class AdTests
{
    /// <summary>Records each analytics call as "Method arg,arg".</summary>
    public class AnalyticsLog : DispatchProxy
    {
        public readonly List<string> Calls = new List<string>();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            // Joins the arguments with commas after the method name, so
            // SendRVCompletedEvent(OutOfEnergy, 2, Energy) is recorded as "SendRVCompletedEvent
            // OutOfEnergy,2,Energy". Trim drops the trailing space a call without arguments
            // leaves, giving "SendAdShownEvent".
            Calls.Add((method.Name + " " + string.Join(",", args)).Trim());
            return null;
        }
    }

    private readonly CancellationTokenSource _stop = new CancellationTokenSource();
    /// <summary>
    /// DispatchProxy.Create returns an object that implements IAnalyticsService and derives from
    /// AnalyticsLog, so every service call lands in Invoke.
    /// </summary>
    private readonly IAnalyticsService _analytics = DispatchProxy.Create<IAnalyticsService, AnalyticsLog>();
    private readonly DiContainer _container = new DiContainer();

    /// <summary>
    /// The proxy is typed as the interface, so the cast goes through object to reach the
    /// AnalyticsLog it also is.
    /// </summary>
    private List<string> Calls => ((AnalyticsLog)(object)_analytics).Calls;

    public AdTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "ad-tests-" + Guid.NewGuid()));
        EnginePlayer.Install();
        EnginePlayer.Reset();
        // The close delay is 0 here and 100 in the pending-play test, which sleeps a second before
        // running its frames.
        var service = new IronSourceService(new RewardedVideoSettings { RewardVideoClosedEventDelay = 0 }, new ApplicationEvents());
        service.Initialize(_stop.Token);
        _container.BindInstance<IVideoRewardService>(service);
        _container.BindInstance(_analytics);
        // Storage and factory are single, so every resolve shares one storage. The rewards are
        // transient, so the daily count that stops a second play cannot live in a reward's own
        // fields.
        _container.Bind<ILocalStorage>().To<PlayerPrefsLocalStorage>().AsSingle();
        _container.Bind<ControllerFactory>().AsSingle();
        _container.Bind<EnergyVideoReward>().AsTransient();
        _container.Bind<InterstitialVideoReward>().AsTransient();
        _container.Bind<AdRewardShowController>().AsTransient();
    }

    private EnergyVideoReward Reward()
    {
        var reward = _container.Resolve<EnergyVideoReward>();
        // RewardValue 2 is the "2" expected in the completed event, and PlayCountPerDate 1 lets
        // only one play count per day.
        reward.RewardValue = 2;
        reward.PlayCountPerDate = 1;
        return reward;
    }

    private AdRewardShowController Start(IVideoReward reward, AdRewardType type = AdRewardType.Energy)
    {
        var controller = _container.Resolve<ControllerFactory>().Create<AdRewardShowController>();
        controller.Start(new AdRewardShowArgs
        {
            RewardTrigger = AdRewardTrigger.OutOfEnergy, RewardType = type, RewardValue = 2, VideoReward = reward
        });
        return controller;
    }

    private static OperationResult<bool> Finish(AdRewardShowController controller)
    {
        // Twenty frames are enough for these plays to settle; the result is returned whatever its
        // state, and each test asserts IsCompleted itself.
        for (var i = 0; i < 20; i++)
            EnginePlayer.Frame();
        return controller.Completion.Result;
    }

    [Fact]
    public void RewardedPlay_CompletesTrue_AndTheDailyLimitStopsAFurtherPlay()
    {
        var result = Finish(Start(Reward()));

        Assert.True(result.IsCompleted && result.Result);
        Assert.Equal(new[] { "SendRVShownEvent OutOfEnergy", "SendRVCompletedEvent OutOfEnergy,2,Energy" }, Calls);
        var sameDay = Reward();
        // The one daily play is used up, so a new reward refuses to play. The refused play
        // completes false and adds no analytics call, leaving the count at 2.
        Assert.False(sameDay.CanPlayVideo);
        result = Finish(Start(sameDay));
        Assert.True(result.IsCompleted);
        Assert.False(result.Result);
        Assert.Equal(2, Calls.Count);
    }

    [Fact]
    public void VideoClosedWithoutReward_CompletesFalse_AndIsNotCounted()
    {
        var controller = Start(Reward());
        // The viewer leaves the video early: the SDK's play stops and only its close event comes.
        UnityEngine.Object.FindObjectOfType<IronSourceEvents>().StopAllCoroutines();
        // Reads the private static delegate that IronSourceEvents raises on a close and calls it
        // directly, as the SDK would.
        var closed = (Action)typeof(IronSourceEvents)
            .GetField("onRewardedVideoAdClosedEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        closed();

        var result = Finish(controller);

        Assert.True(result.IsCompleted);
        Assert.False(result.Result);
        Assert.Equal(new[] { "SendRVShownEvent OutOfEnergy" }, Calls);
        // A close without a reward does not use up the daily play.
        Assert.True(Reward().CanPlayVideo);
    }

    [Fact]
    public void StopDuringPlay_ReleasesTheCallerWithFalse()
    {
        var controller = Start(Reward());
        // Cancels the token the service was initialized with while the video is still playing.
        _stop.Cancel();

        var result = Finish(controller);

        Assert.True(result.IsCompleted);
        Assert.False(result.Result);
        Assert.True(Reward().CanPlayVideo);
    }

    [Fact]
    public void APlayStartedWhileAnotherIsPendingOrClosing_ReleasesTheOldOne_AndKeepsItsOwnReward()
    {
        var service = new IronSourceService(new RewardedVideoSettings { RewardVideoClosedEventDelay = 100 }, new ApplicationEvents());
        service.Initialize(_stop.Token);
        var first = service.PlayVideo();
        var second = service.PlayVideo();
        // Checked before any frame runs: starting the second play has already completed the first
        // with false.
        Assert.True(first.IsCompleted);
        Assert.False(first.Result);
        for (var i = 0; i < 6; i++)
            EnginePlayer.Frame();
        Assert.True(second.Result);

        // A new play begins while the last one's close waits out its delay.
        var third = service.PlayVideo();
        // Gives the earlier play's delayed close time to pass in real time before frames run, so
        // the third play must survive that close to end true.
        Thread.Sleep(1000);
        for (var i = 0; i < 6; i++)
            EnginePlayer.Frame();

        Assert.True(third.IsCompleted && third.Result);
    }

    [Fact]
    public void Interstitial_PlaysWithoutADailyLimit_AndSendsAdShown()
    {
        // Resolves the interstitial reward directly, without setting a value or a daily count.
        var result = Finish(Start(_container.Resolve<InterstitialVideoReward>(), AdRewardType.Interstitial));

        Assert.True(result.IsCompleted && result.Result);
        Assert.Equal(new[] { "SendAdShownEvent" }, Calls);
    }
}
