using System;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden;
using ColorGarden.Player;
using Core.HyperEngine.Scripts.Engine;
using Infra.Core;
using UnityEngine;
using Xunit;
using Zenject;

/// <summary>
/// The jobs played through the program's own start and commands, against the server
/// stand-in, on a fresh data folder.
/// </summary>
[Collection("Engine")]
public class StartTests : IDisposable
{
    private const string Overview = "Lobby/MapsOverviewScreen/_content/MapPreview(Clone)";
    private const string Tiles = "Lobby/TileManager/_tileContainer/";
    private const string SpendPopup = "Lobby/SpentEnergyForColorTilePopup/";

    private readonly ServerStandIn _server = new ServerStandIn(ServerStandIn.FreePort());

    public StartTests() =>
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory("start-tests").FullName);

    public void Dispose() => _server.Dispose();

    private string Play(params string[] commands) => _server.Play(commands);

    /// <summary>A player past the tutorial and the terms; map_2 (6 stars to unlock) is still locked.</summary>
    private static void Returning(int stars, int energy)
    {
        var data = new PlayerProgressData { TutorialActive = false, StarsCollected = stars };
        data.GameWealth.BlockEnergy = new BlockEnergy { Amount = energy, UpdateDate = DateTime.Now.AddHours(1) };
        ServerStandIn.Seed(data, seeded =>
            seeded.WorldsPersistence.AddWorld(new WorldState { MapId = "map_2", MapName = "Lakeside", RequiredStars = 6 }));
    }

    [Fact]
    public void FirstStart_ShowsTheTerms_AgreeingIsKeptAndReported_GetsTheStartEnergy_SecondStartSkipsThem_ALaterStartTakesTheServerCopyOnlyWhenNewer()
    {
        var first = Play("wait 2", "screen", "click Load/TermsPopup/_agreeButton", "wait 2");

        Assert.Contains("Load/TermsPopup/_agreeButton [button]", first);
        Assert.Contains("PrivacyPolicyLink: \"http://127.0.0.1:5080/privacy\"", _server.WaitFor("analytics event GDPR"));
        Assert.True(new PlayerPrefsLocalStorage().GetData<bool>(AppConstants.TermsAgreement));
        Assert.Contains("EnergyAmount: 5", _server.WaitFor("analytics event Energy_Update"));

        var second = Play("screen");
        Assert.DoesNotContain("TermsPopup", second);
        Assert.Equal(1, _server.Count("analytics event GDPR"));
        var local = PlayerProgression.GetPlayerProgress();

        // The same player's copy on the server: kept below the local counter, then above it.
        var userData = ProjectContext.Instance.Container.Resolve<IUserDataService>();
        foreach (var (cachedId, stars) in new[] { (local.CachedId, 40), (local.CachedId + 1000, 42) })
        {
            var save = userData.SaveUserData(new PlayerProgressData { CachedId = cachedId, StarsCollected = stars }, CancellationToken.None);
            GamePlayer.Run(1);
            Assert.True(save.IsCompletedSuccessfully);
            Play("wait 1");
            Assert.Equal(stars == 42 ? 42 : 0, PlayerProgression.GetPlayerProgress().StarsCollected);
        }
        Assert.Equal(1, _server.Count("TriggeredBy: \"Initialize First Launch Block Energy Amount\""));
    }

    [Fact]
    public void Lobby_ReplacesTheLoadScene_AndOpensTheMapsOverview_UnlockingAMapWhoseStarsAreMet()
    {
        Returning(stars: 6, energy: 5);

        var screen = Play("wait 2");

        Assert.StartsWith("scene Lobby", screen);
        Assert.DoesNotContain("Load/", screen);
        Assert.Contains("music Background", screen);
        Assert.Contains(Overview + "/_progress \"0/24\"", screen);
        Assert.Contains(Overview + "#2/_name \"Lakeside\"", screen);
        var events = _server.WaitFor("analytics event Session_Start");
        Assert.Contains("StarBalance: 6", events);
        Assert.Contains("SessionNumber: 1", events);
        Assert.Contains("MapID: \"map_2\"", _server.WaitFor("analytics event Map_Unlocked"));
    }

    [Fact]
    public void PickingAMap_OpensItsWorld_ALockedOneUnderItsOverlay()
    {
        Returning(stars: 0, energy: 5);

        var screen = Play("wait 1", "click " + Overview + "#2/_button", "wait 1");

        Assert.Contains("Lobby/WorldNavigationBarView/_title \"Lakeside\"", screen);
        Assert.Contains("Lobby/WorldNavigationBarView/_previousButton [button]", screen);
        Assert.Contains(Tiles + "WorldTile[1,1]/tileTexture [image]", screen);
        Assert.Contains("Lobby/TopPanelView/_lockMapView/_starsAmount \"6\"", screen);
        Assert.DoesNotContain("MapsOverviewScreen", screen);
    }

    [Fact]
    public void AnUnboughtTile_CostsEnergyToOpen_TooLittleEnergyOpensOutOfEnergy()
    {
        Returning(stars: 0, energy: 1);

        var screen = Play("wait 1", "click " + Overview + "/_button", "wait 1",
            "click " + Tiles + "WorldTile[2,0]", "screen", "click " + SpendPopup + "_submitButton", "screen",
            "click Lobby/OutOfEnergyPopup/_closeButton", "click " + Tiles + "WorldTile[1,0]", "click " + SpendPopup + "_submitButton");

        Assert.Contains(SpendPopup + "_energyCount \"x2\"", screen);
        Assert.Contains("Lobby/OutOfEnergyPopup/_getRewardButton [button]", screen);
        Assert.Contains("Lobby/BlockSelectorView/_blockButtonContainer/BlockButton(Clone) [clickable]", screen.Split("scene ").Last());
        Assert.Equal(0, PlayerProgression.GetPlayerProgress().GameWealth.BlockEnergy.Amount);
        Assert.Contains("TileCost: 1.0", _server.WaitFor("analytics event Tile_Started"));
    }

    [Fact]
    public void BackFromATile_ReturnsToItsMap_OfferingTheRateUs()
    {
        Returning(stars: 0, energy: 1);

        var screen = Play("wait 1", "click " + Overview + "/_button", "wait 1", "click " + Tiles + "WorldTile[1,0]",
            "click " + SpendPopup + "_submitButton", "click Lobby/TileBackButtonView/_button", "wait 1");

        Assert.Contains("Lobby/WorldNavigationBarView/_title \"Meadow\"", screen);
        Assert.Contains(Tiles + "WorldTile[1,0] [clickable]", screen);
        Assert.Contains("Lobby/RateGameView/_rateButton [button]", screen);
        Assert.DoesNotContain("MapsOverviewScreen", screen);

        // Rating opens the game's store page.
        var printed = ServerStandIn.Printed(() => screen = ServerStandIn.Then("click Lobby/RateGameView/_rateButton"));
        Assert.Contains("OpenURL: market://details?id=", printed);
        Assert.DoesNotContain("RateGameView", screen);
    }
}
