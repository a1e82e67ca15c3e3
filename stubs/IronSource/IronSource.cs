// Stand-in for the ironSource ad SDK: a rewarded video is available unless a test's own call sets
// RewardedVideoAvailable false; showing one raises opened, started, rewarded, ended and closed, one
// per frame, on the frames that follow, through a coroutine on the IronSourceEvents object.
using System;
using System.Collections;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    public void init(string appKey) => Debug.Log($"IronSource init, appKey: {appKey}");

    public void setUserId(string userId) => Debug.Log($"IronSource userId: {userId}");

    public void validateIntegration() => Debug.Log("IronSource integration valid");

    public void onApplicationPause(bool isPaused) { }

    public static bool RewardedVideoAvailable { get; set; } = true;

    public bool isRewardedVideoAvailable() => RewardedVideoAvailable;

    public void showRewardedVideo()
    {
        Debug.Log("IronSource shows a rewarded video");
        IronSourceEvents.Instance.StartCoroutine(IronSourceEvents.PlayRewardedVideo());
    }
}

public class IronSourcePlacement { }

public class IronSourceError { }

public class IronSourceEvents : MonoBehaviour
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    private static IronSourceEvents _instance;

    /// <summary>The relay object the game created, or a new one kept across scenes.</summary>
    internal static IronSourceEvents Instance
    {
        get
        {
            if (!_instance)
            {
                var relay = new GameObject("IronSourceEvents", typeof(IronSourceEvents));
                DontDestroyOnLoad(relay);
                _instance = relay.GetComponent<IronSourceEvents>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (!_instance) _instance = this;
    }

    /// <summary>The relay goes only when the engine is reset (it outlives scenes): the SDK's listeners go with it.</summary>
    private void OnDestroy()
    {
        onRewardedVideoAdOpenedEvent = onRewardedVideoAdClosedEvent = onRewardedVideoAdStartedEvent = onRewardedVideoAdEndedEvent = null;
        onRewardedVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
    }

    internal static IEnumerator PlayRewardedVideo()
    {
        yield return null;
        onRewardedVideoAdOpenedEvent?.Invoke();
        yield return null;
        onRewardedVideoAdStartedEvent?.Invoke();
        yield return null;
        onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        yield return null;
        onRewardedVideoAdEndedEvent?.Invoke();
        yield return null;
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}
