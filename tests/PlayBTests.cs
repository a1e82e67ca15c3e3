/*
 * Drives the lobby's settings popup, gallery, maps button, debug panel and interstitial ads
 * through full program runs against _server, for a returning player seeded with 100 coins and 5
 * energy. Each test seeds data, runs commands with Play and continues with Then, then checks the
 * printed screen, the recorded events, or objects resolved from the lobby scene's Zenject
 * container. Settings and interstitial tests start the game more than once, so a second Play sees
 * what the first run saved. The debug test turns a private debug flag on by reflection and turns
 * it off in a finally block, because the configuration instance is shared.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden;
using ColorGarden.Communication;
using ColorGarden.Initialization.Service;
using Game.Scripts.Data;
using Infra.AudioManager;
using UnityEngine;
using Xunit;
using Zenject;

/// <summary>
/// The lobby's settings, gallery, maps button, debug panel and interstitial jobs, played through the
/// program's start and commands against the server stand-in, for a player past the tutorial.
/// </summary>
[Collection("Engine")]
public class PlayBTests : IDisposable
{
    /// <summary>
    /// A whole click command that opens the first map from the overview, not just a path prefix.
    /// </summary>
    private const string Overview = "click Lobby/MapsOverviewScreen/_content/MapPreview(Clone)/_button";
    private const string Settings = "Lobby/SettingsPopup/";
    private const string Gallery = "Lobby/GalleryUI/_panel/";
    private const string Debug = "Lobby/DebugPanel/_panel/";
    /// <summary>
    /// Enters tile [0,0] for its energy price and leaves it with the back button; the interstitial
    /// test appends it to its scripts.
    /// </summary>
    private static readonly string[] EnterAndLeaveTile =
    {
        "click Lobby/TileManager/_tileContainer/WorldTile[0,0]", "click Lobby/SpentEnergyForColorTilePopup/_submitButton",
        "wait 1", "click Lobby/TileBackButtonView/_button", "wait 2",
    };

    private readonly ServerStandIn _server = new ServerStandIn(ServerStandIn.FreePort());

    public PlayBTests() =>
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory("play-b").FullName);

    public void Dispose() => _server.Dispose();

    /// <summary>A returning player's data: terms accepted, no tutorial, 100 coins and 5 energy.</summary>
    private static void Returning(Action<PlayerProgressData> setup = null)
    {
        var data = new PlayerProgressData { TutorialActive = false };
        data.GameWealth.PaidCoins = new PaidCoins { Amount = 100, LastAccumulationCoinsDate = DateTime.Now.AddHours(1) };
        data.GameWealth.BlockEnergy = new BlockEnergy { Amount = 5, UpdateDate = DateTime.Now.AddHours(1) };
        ServerStandIn.Seed(data, setup);
    }

    private string Play(params string[] commands) => _server.Play(commands);

    private static string Then(params string[] commands) => ServerStandIn.Then(commands);

    /// <summary>
    /// Finds the object at the given path, the lobby root by default, and returns its component of
    /// type T.
    /// </summary>
    private static T Lobby<T>(string path = "Lobby") => GamePlayer.Find(path).GetComponent<T>();

    /// <summary>
    /// The lobby scene's Zenject container, resolved anew on each use.
    /// </summary>
    private static DiContainer Scene => Lobby<SceneContext>().Container;

    [Fact]
    public void Settings_KeepTheirTogglesAcrossARestart_AndOpenTheLinks()
    {
        Returning();
        string screen = null;
        // Captures the text the run prints, so the OpenURL lines of the terms and support buttons
        // can be checked.
        var printed = ServerStandIn.Printed(() => screen = Play("click Lobby/BottomPanelView/_settingsButton/_button",
            $"click {Settings}_soundToggle", $"click {Settings}_notificationToggle", $"click {Settings}_termsButton", $"click {Settings}_supportButton"));
        Assert.Contains($"{Settings}_appVersion \"Version 1.0\"", screen);
        Assert.Contains($"{Settings}_userId \"User id: ", screen);
        Assert.Contains("OpenURL: " + ((CommunicationSettings)EnginePlayer.LoadAsset(typeof(CommunicationSettings))).TermsUrl, printed);
        Assert.Contains("/support?source=cl&platform=", printed);

        // Showing the kept states raises no setting change.
        Play();
        var changes = 0;
        var popup = Scene.Resolve<ColorGarden.Lobby.Views.Popups.ISettingsPopup>();
        // Handlers are attached before the popup opens, so any change event raised while showing
        // the kept toggles is counted.
        popup.MusicOn += _ => changes++;
        popup.SoundFxOn += _ => changes++;
        popup.NotificationsOn += _ => changes++;
        screen = Then("click Lobby/BottomPanelView/_settingsButton/_button");
        Assert.Equal(0, changes);
        // Sound and notifications were clicked off in the first run and stay off; the sound
        // effects toggle, not clicked, stays on.
        Assert.Contains($"{Settings}_soundToggle [toggle off]", screen);
        Assert.Contains($"{Settings}_soundFxToggle [toggle on]", screen);
        Assert.Contains($"{Settings}_notificationToggle [toggle off]", screen);
        Assert.True(Scene.Resolve<IAudioManager>().IsMusicMuted);
        Assert.False(Scene.Resolve<IAudioManager>().IsSfxMuted);
    }

    [Fact]
    public void Gallery_SortsByStarsThenOrder_SwitchesMaps_Closes_AndEntersATile()
    {
        // Tile (2,1) is already bought with 2 earned stars, so it sorts ahead of the unbought
        // tiles.
        Returning(data => data.TilesPersistency.AddTile(new TileState
            { MapId = "map_1", Coords = new Coords2D { x = 2, y = 1 }, EarnedStars = 2, IsBoughtByEnergy = true }));
        var screen = Play(Overview, "wait 1", "click Lobby/GalleryButton/_button", "wait 1");
        Assert.Contains($"{Gallery}_title \"Meadow\"", screen);
        var coords = new[] { "", "#2", "#3" }.Select(n => Lobby<TilePreview>($"{Gallery}_gridContainer/TilePreview(Clone){n}").Coords);
        // The grid order is the starred tile first, then (0,0) and (1,0) by their order.
        Assert.Equal(new[] { new Vector2Int(2, 1), new Vector2Int(0, 0), new Vector2Int(1, 0) }, coords);
        // The energy price shows on the tiles still to buy.
        Assert.DoesNotContain($"{Gallery}_gridContainer/TilePreview(Clone)/_priceLabel", screen);
        // The bought first preview shows no price, while the second, still to buy, costs x1.
        Assert.Contains($"{Gallery}_gridContainer/TilePreview(Clone)#2/_priceLabel \"x1\"", screen);

        Assert.Contains($"{Gallery}_title \"Lakeside\"", Then("click Lobby/WorldNavigationBarView/_nextButton", "wait 1"));
        screen = Then($"click {Gallery}_closeButton", "wait 1");
        Assert.DoesNotContain(Gallery, screen);
        // After closing the gallery the map's tiles show again.
        Assert.Contains("Lobby/TileManager/_tileContainer/WorldTile[1,1]", screen);

        screen = Then("click Lobby/GalleryButton/_button", "click Lobby/WorldNavigationBarView/_previousButton", "wait 1",
            $"click {Gallery}_gridContainer/TilePreview(Clone)/_button", "wait 1");
        Assert.Contains("Lobby/TileBackButtonView/_button [button]", screen);
    }

    [Fact]
    public void MapsButton_ReturnsFromTheMapToTheOverview()
    {
        Returning();
        var screen = Play(Overview, "wait 1", "click Lobby/BottomPanelView/_mapsButton/_button", "wait 1");
        Assert.Contains("Lobby/MapsOverviewScreen/_content/MapPreview(Clone)/_name \"Meadow\"", screen);
        Assert.DoesNotContain("WorldTile", screen);
    }

    [Fact]
    public void DebugPanel_InDebugMode_ItsCheatsChangeWhatTheyName_AndTheTuningPopupWritesTheConfig()
    {
        Returning();
        // The flag is private, so it is set by reflection on the shared instance.
        var debugMode = typeof(GameConfiguration).GetField("_debugMode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        debugMode.SetValue(GameConfiguration.instance, true);
        try
        {
            // The panel stays hidden until its button is clicked, and starting with the flag on
            // prints no exception.
            Assert.DoesNotContain("Exception", ServerStandIn.Printed(() => Assert.DoesNotContain(Debug, Play())));
            var screen = Then("click Lobby/DebugPanel/_debugButton", $"click {Debug}_coinsButton", $"click {Debug}_energyButton", $"click {Debug}_expButton");
            // The cheats turn 100 coins into 1,100 and 5 energy into 12.
            Assert.Contains("CoinsView/_coinAmountLabel \"1,100\"", screen);
            Assert.Contains("BlockBoxView/_blockEnergyAmountTxt \"12\"", screen);
            Assert.Contains("_starsView/_starsText \"10\"", screen);

            // The address typed into the panel is the proxy of the requests to the server; emptied, they go straight.
            // (The proxy that the HTTP clients ask is the one made first in this process, so it is asked here.)
            var proxy = Scene.Resolve<ProxyInfoProvider>();
            var server = new Uri(_server.Url);
            Then("type Lobby/DebugPanel/_proxyAddress 127.0.0.1");
            // With an address typed in, requests to the server are not bypassed and the proxy is
            // built from the typed address.
            Assert.Equal((false, "http://127.0.0.1:8888/"), (proxy.IsBypassed(server), proxy.GetProxy(server).ToString()));
            // Typing with no address empties the field, and requests to the server then bypass the
            // proxy.
            Then("type Lobby/DebugPanel/_proxyAddress");
            Assert.True(proxy.IsBypassed(server));

            // The panel's cheat button opens the tuning popup: submitting writes the values, closing leaves them.
            var config = Scene.Resolve<GameResourcesConfig>();
            // The first pass types 90 and submits; the second types 70 and closes, and the same
            // assertion shows 70 was not written.
            foreach (var value in new[] { "90", "70" })
            {
                Assert.Contains("Lobby/CheatPopup/_respawnTI [input", Then($"click {Debug}_cheatButton"));
                Then(new[] { "_respawnTI", "_energyRewardTI", "_energyCapTI", "_initHarvestingPerMinTI", "_harvestingPerStarTI",
                        "_harvestingOfflineRateTi", "_harvestingUpdateUITI", "_harvestingPerDayPeriod", "_startNewUserCoinsTI" }
                    .Select(field => $"type Lobby/CheatPopup/{field} {value}").ToArray());
                Then(value == "90" ? "click Lobby/CheatPopup/_submitButton" : "click Lobby/CheatPopup/_closeButton");
                Assert.Equal((1.5f, 90, 90, 90f, 90), (config.EnergyTimerPeriod, config.MaxEnergyAmount, config.StartCoinsPerPeriod,
                    config.HarvestingCoinsPeriod, config.StartCoinsForNewUsers));
                // The popup is gone after both submitting and closing.
                Assert.Null(GamePlayer.Find("Lobby/CheatPopup"));
            }
        }
        finally { debugMode.SetValue(GameConfiguration.instance, false); }
    }

    [Fact]
    public void Interstitial_AfterATile_ForMoreThan8Stars_WithoutVip_AndRateUsOnlyOnce()
    {
        // Nine stars is above the limit of 8, so leaving a tile shows an interstitial ad.
        Returning(data => data.StarsCollected = 9);
        var screen = Play(new[] { Overview, "wait 1" }.Concat(EnterAndLeaveTile).ToArray());
        Assert.Contains("Lobby/RateGameView/_rateButton", screen);
        // Runs the engine in 0.1-second steps until the ad event arrives.
        _server.WaitFor("analytics event Ad_Shown", () => GamePlayer.Run(0.1f));
        screen = Then(new[] { "click Lobby/RateGameView/_laterButton" }.Concat(EnterAndLeaveTile).ToArray());
        Assert.DoesNotContain("RateGameView", screen);
        GamePlayer.Run(1);
        // Two tile visits give two ads in all; Rate Us showed only after the first.
        Assert.Equal(2, _server.Count("analytics event Ad_Shown"));

        // A fresh data directory, so the second player starts without the first player's save.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory("play-b").FullName);
        Returning(data => (data.StarsCollected, data.IsSubscribed) = (9, true));
        Play(new[] { Overview, "wait 1" }.Concat(EnterAndLeaveTile).ToArray());
        GamePlayer.Run(1);
        // The subscriber's visit adds no ad, so the count stays at 2.
        Assert.Equal(2, _server.Count("analytics event Ad_Shown"));
    }
}
