using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

[Collection("Engine")]
public class PlayerTests
{
    [Fact]
    public void Boot_LoadsTheSceneAfterInit_AndAnswersCommands()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "player-tests-" + Guid.NewGuid()));
        EnginePlayer.Install();
        EnginePlayer.Reset();
        ProjectContext.Reset();

        GamePlayer.Boot();

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        var output = new StringWriter();
        Assert.True(GamePlayer.Execute("screen", output));
        Assert.StartsWith("scene Load", output.ToString());
        Assert.False(GamePlayer.Execute("quit", output));
    }
}
