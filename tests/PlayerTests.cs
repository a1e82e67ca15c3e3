/*
 * Boots the game from nothing and checks the Load scene and the command loop. The data path, the
 * engine and Zenject's project context are reset first, and the server and analytics URLs point at
 * a free local port with nothing started on it.
 */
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
        var nowhere = "http://127.0.0.1:" + ServerStandIn.FreePort();
        ((ColorGarden.Communication.CommunicationSettings)EnginePlayer.LoadAsset(typeof(ColorGarden.Communication.CommunicationSettings))).ServerUrl = nowhere;
        ((ColorGarden.Initialization.Service.Analyticks.Settings.AnalyticsSettings)EnginePlayer.LoadAsset(typeof(ColorGarden.Initialization.Service.Analyticks.Settings.AnalyticsSettings))).EndpointUrl = nowhere;

        GamePlayer.Boot();

        // Boot ends with build index 1 active.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        var output = new StringWriter();
        // Execute returns true for a handled command and false for "quit".
        Assert.True(GamePlayer.Execute("screen", output));
        Assert.StartsWith("scene Load", output.ToString());
        Assert.False(GamePlayer.Execute("quit", output));
    }
}
