using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ColorGarden.Controllers;
using Infra.AtoB;
using Infra.AudioManager;
using Infra.Core;
using Infra.Notification;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class InfraTests
{
    public InfraTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "infra-tests-" + Guid.NewGuid()));
        EnginePlayer.Install();
        EnginePlayer.Reset();
    }

    [Fact]
    public void LocalStorage_KeepsJsonValuesAcrossAPlayerPrefsRestart()
    {
        var day = new DateTime(2024, 5, 1);
        var storage = new PlayerPrefsLocalStorage();
        Assert.Null(storage.GetData<Dictionary<DateTime, int>>("plays"));
        storage.SetData("plays", new Dictionary<DateTime, int> { [day] = 3 });
        new NotificationSettingsHandler(storage).SetNotificationsState(false);

        EnginePlayer.Reset();

        var restarted = new PlayerPrefsLocalStorage();
        Assert.Equal(3, restarted.GetData<Dictionary<DateTime, int>>("plays")[day]);
        Assert.True(restarted.GetData<bool>("GameSettings_NotificationDisabled"));
    }

    [Fact]
    public void Audio_MusicAndEffectsMuteSeparately_FromTheSavedSettings()
    {
        var storage = new PlayerPrefsLocalStorage();
        storage.SetData(AudioInitializeController.GameSettingsIsSfxMutedKey, true);
        var audio = new AudioManager();
        new AudioInitializeController(storage, audio, null).Start();
        Assert.True(audio.IsSfxMuted);
        Assert.False(audio.IsMusicMuted);

        audio.PlaySound("Background", "", PlayType.OneShot, loop: true);
        audio.PlaySound(SoundId.PopupOpen, SoundCategory.Popup);
        var sources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
        var music = sources.Single(s => s.loop);
        var effect = sources.Single(s => !s.loop);
        Assert.True(music.isPlaying && !music.mute);
        Assert.True(effect.isPlaying && effect.mute);

        audio.IsMusicMuted = true;
        audio.IsSfxMuted = false;
        Assert.True(music.mute);
        Assert.False(effect.mute);

        audio.StopSounds(SoundCategory.Popup);
        audio.StopSounds("");
        Assert.False(effect.isPlaying);
        Assert.True(music.isPlaying);
        audio.StopSounds("", includeLooped: true);
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void AtoB_FliesEachCopyAlongTheSegment_ThenCompletes()
    {
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        var from = new GameObject("From").transform;
        var to = new GameObject("To").transform;
        to.position = new Vector3(100f, 0f, 0f);
        var arrivals = 0;
        var landed = 0;
        var flight = new AtoBController(null);

        flight.Start(new AtoBDataExtended
        {
            segment = AtoBUtiles.CalculateSegment(new BesierPointInput { Point = from, Canvas = canvas },
                new BesierPointInput { Point = to, Canvas = canvas }, Camera.main, 40f),
            count = 3,
            movingObject = new GameObject("Coin"),
            motionData = new MotionData { Duration = 0.5f, Interval = 0.3f },
            onCompleteItem = () => arrivals++,
            onCompleteAllItems = () => landed++
        });
        EnginePlayer.RunFor(0.25f);
        var copy = canvas.transform.GetChild(0).GetChild(0);
        Assert.InRange(copy.position.x, 1f, 99f);
        Assert.True(copy.position.y > 0f);
        Assert.Equal(0, arrivals);

        EnginePlayer.RunFor(0.45f);
        Assert.Equal(1, arrivals);
        Assert.False(flight.Completion.IsCompleted);

        EnginePlayer.RunFor(0.6f);
        Assert.Equal(3, arrivals);
        Assert.Equal(1, landed);
        Assert.True(flight.Completion.Result.IsCompleted);
    }
}
