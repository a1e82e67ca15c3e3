/*
 * Plays the tile builder, coin and share flows, tutorial steps and pan/pinch input end to end.
 * Each test seeds saved progress with ServerStandIn.Seed and sends text commands (wait, click,
 * screen, drag) through ServerStandIn.Play or the static Then. It then checks the printed screens,
 * the reloaded PlayerProgress and the analytics events ServerStandIn receives. xUnit builds a new
 * instance for each test, so each test gets its own temp data folder and its own ServerStandIn on
 * a free port, disposed afterwards. Output is split on "scene ", so screens[^1] is the state after
 * the last command and earlier chunks are the "screen" dumps, counted back from the end.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden;
using UnityEngine;
using Xunit;

/// <summary>
/// The tile builder, out of coins, share, tutorial and pan/pinch jobs, played through the
/// program's own start and commands against the server stand-in on a fresh data folder.
/// </summary>
[Collection("Engine")]
public class PlayCTests : IDisposable
{
    /// <summary>
    /// Prefix for the builder's block objects, which the tests address as Block[i,j,k] under it.
    /// </summary>
    private const string Blocks = "Lobby/BlockManager/_blocksContainer/";
    /// <summary>
    /// Full click command for the block selector's button; with "#2" appended it picks the second
    /// button of that name, as the star test does for the top row's second tree.
    /// </summary>
    private const string Button = "click Lobby/BlockSelectorView/_blockButtonContainer/BlockButton(Clone)";
    /// <summary>
    /// Click command that opens the first map's preview on the maps overview.
    /// </summary>
    private const string Overview = "click Lobby/MapsOverviewScreen/_content/MapPreview(Clone)/_button";

    /// <summary>
    /// One server per test instance, on a port found free at construction; both Play and the
    /// analytics checks go through it.
    /// </summary>
    private readonly ServerStandIn _server = new ServerStandIn(ServerStandIn.FreePort());

    /// <summary>
    /// A new temporary data folder for each test, so progress saved by an earlier test is never
    /// loaded.
    /// </summary>
    public PlayCTests() =>
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory("playc-tests").FullName);

    public void Dispose() => _server.Dispose();

    /// <summary>
    /// Returns everything printed, ending with the state after the last command, which the tests
    /// read as screens[^1].
    /// </summary>
    private string Play(params string[] commands) => _server.Play(commands);

    /// <summary>A player past the tutorial and the terms, with that many coins, in map_1's first tile.</summary>
    private static string[] InFirstTile(double coins)
    {
        var data = new PlayerProgressData { TutorialActive = false };
        data.GameWealth.BlockEnergy = new BlockEnergy { Amount = 5, UpdateDate = DateTime.Now.AddHours(1) };
        data.GameWealth.PaidCoins = new PaidCoins { Amount = coins, LastAccumulationCoinsDate = DateTime.Now.AddHours(1) };
        // Seeding happens here, while the command list is built, which is before the caller's Play
        // starts the game.
        ServerStandIn.Seed(data);
        // The first three commands only reach map_1; the last two open tile [0,0] and pay its
        // energy, and PanAndPinch runs them in two parts around its map checks.
        return new[] { "wait 1", Overview, "wait 1", "click Lobby/TileManager/_tileContainer/WorldTile[0,0]",
            "click Lobby/SpentEnergyForColorTilePopup/_submitButton" };
    }

    /// <summary>Colours the first tile's two lower rows, tapping its first block twice.</summary>
    private static readonly string[] LowerRows =
    {
        Button, "click " + Blocks + "Block[7,0,1]", "click " + Blocks + "Block[7,0,1]", "click " + Blocks + "Block[7,0,2]",
        "click " + Blocks + "Block[6,0,1]", "click " + Blocks + "Block[6,0,2]", "click " + Blocks + "Block[3,0,3]",
        "click " + Blocks + "Block[3,0,6]", Button, "click " + Blocks + "Block[7,1,1]", "click " + Blocks + "Block[6,1,2]", "wait 3",
    };

    /// <summary>
    /// Tile ids join the map id with the tile's x and y: WorldTile[0,0] of map_1 is "map_1_0_0", as
    /// WorldTile[1,0] is map_1_1_0 in the tutorial test. The lookup goes to whatever progress is
    /// current when it is called.
    /// </summary>
    private static TileState FirstTile() => PlayerProgression.GetPlayerProgress().TilesPersistency.GetTileState("map_1_0_0");

    [Fact]
    public void TileBuilder_ColoursRowByRow_StarsAtTheirThresholds_BackSendsSavesAndReturns()
    {
        var start = Play(InFirstTile(coins: 500).Concat(new[] { "screen", Button }).ToArray());
        // An uncoloured block shows its grass image tinted; colouring removes the tint, as the
        // next check shows.
        Assert.Contains(Blocks + "Block[7,0,1]/_image [image grass tinted]", start);
        // Only the last chunk counts: the upper row's blocks are absent while the lower rows are
        // unfinished.
        Assert.DoesNotContain("Block[7,1,1]", start.Split("scene ").Last());
        // The strip's x after the first row's buttons appear is kept, to compare once the rows
        // above bring their own buttons.
        var strip = GamePlayer.Find("Lobby/BlockSelectorView/_blockButtonContainer").GetComponent<RectTransform>();
        var stripX = strip.anchoredPosition.x;

        // Then carries on in the same running game; the first three LowerRows commands tap
        // Block[7,0,1] twice, yet the tile records a single drawn block.
        Assert.Contains(Blocks + "Block[7,0,1]/_image [image grass]", ServerStandIn.Then(LowerRows.Take(3).ToArray()));
        Assert.Equal(1, FirstTile().BlocksAlreadyDrawn.Count);
        // The remaining LowerRows commands finish both lower rows; only the final chunk is kept.
        var lower = ServerStandIn.Then(LowerRows.Skip(3).ToArray()).Split("scene ").Last();
        // The two lower rows earn the first star, and the top row's trees show a price of 10
        // coins.
        Assert.Contains("Lobby/TopPanelView/_starsView/_starsText \"1\"", lower);
        Assert.Contains("_priceLabel \"10\"", lower);
        // Each row's buttons put the strip where the first row's did.
        Assert.Equal(stripX, strip.anchoredPosition.x);

        // One tree is half of the top row: the second star, and 10 coins paid once for a double tap.
        var screens = ServerStandIn.Then(Button, "click " + Blocks + "Block[3,2,6]", "click " + Blocks + "Block[3,2,6]", "wait 2", "screen",
            Button + "#2", "click " + Blocks + "Block[3,2,3]", "wait 2", "screen", "click Lobby/TileBackButtonView/_button", "wait 1").Split("scene ");
        // [^3] is the dump after the double-tapped tree: 500 - 10 = 490, so the second tap was not
        // charged.
        Assert.Contains("_starsText \"2\"", screens[^3]);
        Assert.Contains("_coinAmountLabel \"490\"", screens[^3]);
        // [^2] follows the second tree from Button#2, which completes the top row: third star.
        Assert.Contains("_starsText \"3\"", screens[^2]);
        // [^1] is the state after the back button: the map with the tile is shown again.
        Assert.Contains("Lobby/TileManager/_tileContainer/WorldTile[0,0]", screens[^1]);
        // WaitFor returns the text once the server has received it; the played tile reports its
        // three stars.
        Assert.Contains(" StarsWon: 3", _server.WaitFor("analytics event Tile_Played"));
        // Progress is read only after the save is reported, so the values below are the stored
        // ones.
        _server.WaitFor("data saved");
        Assert.Equal(3, FirstTile().EarnedStars);
        // 480 = 500 - 10 for each of the two trees.
        Assert.Equal(480, PlayerProgression.GetPlayerProgress().GameWealth.PaidCoins.Amount);
    }

    [Fact]
    public void AFailedServerSave_KeepsTheLocalOne()
    {
        // Two lower rows, worth one star, with the tile still open.
        var commands = InFirstTile(coins: 500).Concat(LowerRows).ToArray();
        Play(commands);
        // With the server gone, the save sent on leaving the tile cannot reach it.
        _server.Dispose();
        // Sent straight to GamePlayer with output discarded; Run(1) then gives the save one second
        // of game time.
        GamePlayer.Execute("click Lobby/TileBackButtonView/_button", TextWriter.Null);
        GamePlayer.Run(1);

        // Playing again reads the progress back: the local save holds one star and a completed
        // height of 2, the two coloured rows.
        Play("wait 1");
        Assert.Equal(1, FirstTile().EarnedStars);
        Assert.Equal(2, FirstTile().CompletedHight);
    }

    [Fact]
    public void OutOfCoins_TheAdCreditsTheCoinsAfterTheCollectPopup_RefillOpensTheStore()
    {
        const string popup = "Lobby/OutOfCoinsPopup/";
        var tree = "click " + Blocks + "Block[3,2,6]";
        // 5 coins cannot pay the 10-coin tree, so the tap opens the out-of-coins popup, and its
        // submit opens the store [^4]. After the store closes, a second tap reopens the popup
        // [^3], whose ad button leads to CoinsFromRV [^2]; its submit returns to the builder [^1].
        var screens = Play(InFirstTile(coins: 5).Concat(LowerRows).Concat(new[] { Button, tree, "click " + popup + "_submitButton", "wait 1",
            "screen", "click Lobby/PurchaseStore/_closeButton", tree, "screen", "click " + popup + "_getADsRewardButton", "wait 3", "screen",
            "click Lobby/CoinsFromRV/_submitButton", "wait 3" }).ToArray()).Split("scene ");

        Assert.Contains("Lobby/PurchaseStore/_productsContent/coins_1000 [button]", screens[^4]);
        Assert.Contains(popup + "_rewardRVLabel \"Free 50 coins\"", screens[^3]);
        Assert.Contains("Lobby/CoinsFromRV/_amountText \"50\"", screens[^2]);
        // 55 = 5 + 50: the reward arrives after the collect popup's submit, and the tree itself
        // was never paid.
        Assert.Contains("_coinAmountLabel \"55\"", screens[^1]);
        Assert.DoesNotContain("OutOfCoinsPopup", screens[^1]);
        Assert.Equal(55, PlayerProgression.GetPlayerProgress().GameWealth.PaidCoins.Amount);
        // One tap, one popup: the refill opens the store once, and the ad plays one video.
        _server.WaitFor("RV Claim Coins");
        Assert.Equal(1, _server.Count("analytics event Store_Open"));
        Assert.Equal(1, _server.Count("analytics event RV_Shown"));
    }

    [Fact]
    public void Share_FromTheUpperRows_SavesThePicture_OpensTheSheet_PaysOncePerTile()
    {
        const string share = "click Lobby/ShareTileButton/_button";
        string[] screens = null;
        // Printed returns what the action writes to the console, where the share sheet appears.
        // Chunks: [^4] on entering, [^3] after the lower rows, [^2] after the first share, [^1]
        // after the second share and reopening the tile.
        var sheet = ServerStandIn.Printed(() => screens = Play(InFirstTile(coins: 0).Concat(new[] { "screen" }).Concat(LowerRows)
            .Concat(new[] { "screen", share, "screen", share, "click Lobby/TileBackButtonView/_button", "wait 1",
                "click Lobby/TileManager/_tileContainer/WorldTile[0,0]", "wait 1" }).ToArray()).Split("scene "));
        // Before any colouring there is no share button; with 0 coins seeded, the 50 seen later
        // come only from sharing.
        Assert.DoesNotContain("ShareTileButton", screens[^4]);
        Assert.Contains("Lobby/ShareTileButton/_rewardLabel \"50\"", screens[^3]);
        Assert.Contains("_coinAmountLabel \"50\"", screens[^2]);
        // After the first share the reward reads 0 and still does after leaving and reopening, so
        // the second share pays nothing.
        Assert.Contains("Lobby/ShareTileButton/_rewardLabel \"0\"", screens[^2]);
        Assert.Contains("Lobby/ShareTileButton/_rewardLabel \"0\"", screens[^1]);
        // The "Share:" line lists the saved picture as files=[path]; the path between the bracket
        // and the line end must exist on disk.
        var shared = sheet.Split('\n').First(l => l.StartsWith("Share:"));
        Assert.True(File.Exists(shared.Split("files=[")[1].TrimEnd(']', '\r')));
        Assert.True(FirstTile().DidShare);
        // 50 in total after two shares.
        Assert.Equal(50, PlayerProgression.GetPlayerProgress().GameWealth.PaidCoins.Amount);
    }

    [Fact]
    public void Tutorial_BuilderSteps_WithHandAndBlocker_SavedSoARestartResumes_ThenTheLobbyTileStep()
    {
        const string hole = "click Lobby/MainUI/TutorialBlocker/_hole";
        // No seed, so this is a first start with the terms popup. [^2] is the dump after agreeing;
        // [^1] is the state after tapping the hole and Block[7,0,1].
        var first = Play("wait 2", "click Load/TermsPopup/_agreeButton", "wait 3", "screen", hole, "wait 1", "click " + Blocks + "Block[7,0,1]")
            .Split("scene ");
        Assert.Contains("Lobby/MainUI/TutorialBlocker/_hole [button]", first[^2]);
        // Step 2 is saved already, and the second Play resumes from it.
        Assert.Equal(2, PlayerProgression.GetPlayerProgress().TutorialStep);

        // Chunks from the end: after the lower rows [^5], after both trees [^4], after the hole
        // tap [^3], after opening WorldTile[1,0] [^2], and after the hole over its popup [^1].
        var screens = Play(LowerRows.Concat(new[] { "screen", Button, "click " + Blocks + "Block[3,2,6]", Button + "#2",
            "click " + Blocks + "Block[3,2,3]", "wait 3", "screen", hole, "wait 1", "screen",
            "click Lobby/TileManager/_tileContainer/WorldTile[1,0]", "screen", hole, "wait 1" }).ToArray()).Split("scene ");
        // Back in the builder after the restart, the lower rows are coloured and the first star is
        // shown.
        Assert.Contains(Blocks + "Block[7,0,1]/_image [image grass]", screens[^5]);
        Assert.Contains("_starsText \"1\"", screens[^5]);
        // With the top row done, the hole sits over the back button.
        Assert.Contains("Lobby/TileBackButtonView/_button [button]", screens[^4]);
        Assert.Contains("Lobby/MainUI/TutorialBlocker/_hole [button]", screens[^4]);
        // Tapping it returns to map_1, titled Meadow.
        Assert.Contains("Lobby/WorldNavigationBarView/_title \"Meadow\"", screens[^3]);
        // Tile [1,0] is not bought yet, so its energy popup opens with the hole over it.
        Assert.Contains("Lobby/SpentEnergyForColorTilePopup/_submitButton [button]", screens[^2]);
        Assert.Contains("Lobby/MainUI/TutorialBlocker/_hole [button]", screens[^2]);
        // Tapping the hole pays and opens the second tile's builder.
        Assert.Contains("Lobby/BlockSelectorView/_blockButtonContainer/BlockButton(Clone)/_tileImage [image grass]", screens[^1]);
        // Step 5 is where the lobby-steps test seeds its player.
        Assert.Equal(5, PlayerProgression.GetPlayerProgress().TutorialStep);
        Assert.Contains("TileID: \"map_1_1_0\"", _server.WaitFor("map_1_1_0"));
    }

    [Fact]
    public void Tutorial_LobbySteps_BackFromTheSecondTile_TheGalleryAndItsNextTile_ThenTheMapsButton_OnceTheMapIsDone()
    {
        const string hole = "click Lobby/MainUI/TutorialBlocker/_hole";
        // Starts at step 5 with map_1 as the last map, 5 energy and 100 coins.
        var data = new PlayerProgressData { TutorialStep = 5, LastMapPlayed = "map_1" };
        data.GameWealth.BlockEnergy = new BlockEnergy { Amount = 5, UpdateDate = DateTime.Now.AddHours(1) };
        data.GameWealth.PaidCoins = new PaidCoins { Amount = 100, LastAccumulationCoinsDate = DateTime.Now.AddHours(1) };
        // Three tiles of the tutorial's two by two corner of the map are coloured.
        foreach (var (x, y) in new[] { (0, 0), (1, 0), (1, 1) })
            data.TilesPersistency.AddTile(new TileState
                { MapId = "map_1", Coords = new Coords2D { x = x, y = y }, EarnedStars = 3, CompletedHight = 3, IsBoughtByEnergy = true });
        ServerStandIn.Seed(data);

        // WorldTile[1,0] is bought already, so no energy popup. Chunks from the end: after backing
        // out [^5], after the first hole tap [^4], after the second [^3], after leaving the
        // finished tile [^2], after the last hole tap [^1].
        var screens = Play("wait 2", "click Lobby/TileManager/_tileContainer/WorldTile[1,0]", "wait 1", "click Lobby/TileBackButtonView/_button",
            "wait 2", "screen", hole, "wait 2", "screen", hole, "wait 1", "screen", Button, "click " + Blocks + "Block[0,0,0]",
            "click " + Blocks + "Block[0,0,1]", "click " + Blocks + "Block[1,0,0]", "click " + Blocks + "Block[1,0,1]", "wait 1", Button,
            "click " + Blocks + "Block[1,1,1]", "wait 3", Button, "click " + Blocks + "Block[0,2,0]", "wait 3",
            "click Lobby/TileBackButtonView/_button", "wait 2", "screen", hole, "wait 1").Split("scene ");

        Assert.Contains("Lobby/MainUI/TutorialBlocker/_hole [button]", screens[^5]);
        // The first hole tap opens map_1's gallery.
        Assert.Contains("Lobby/GalleryUI/_panel/_title \"Meadow\"", screens[^4]);
        // The second opens the gallery's next tile; energy falls from 5 to 3, so it cost 2.
        Assert.Contains("Lobby/TileBackButtonView/_button [button]", screens[^3]);
        Assert.Contains(Blocks + "Block[", screens[^3]);
        Assert.Contains("_blockEnergyAmountTxt \"3\"", screens[^3]);
        // The gallery's next tile is the corner's last one; coloured in one go, its three stars count.
        Assert.True(PlayerProgression.GetPlayerProgress().TilesPersistency.GetTileState("map_1_0_1").IsBoughtByEnergy);
        _server.WaitFor("TileID: \"map_1_0_1\"");
        Assert.Contains(_server.Events("Tile_Played"), e => e.Contains("TileID: \"map_1_0_1\"") && e.Contains(" StarsWon: 3\n"));
        // Back on the map, the finished corner brings one more hole.
        Assert.Contains("Lobby/MainUI/TutorialBlocker/_hole [button]", screens[^2]);
        // That hole leads to the maps overview listing the second map.
        Assert.Contains("Lobby/MapsOverviewScreen/_content/MapPreview(Clone)#2/_name \"Lakeside\"", screens[^1]);
        // Step 10 is where the last tutorial test seeds.
        Assert.Equal(10, PlayerProgression.GetPlayerProgress().TutorialStep);
    }

    [Fact]
    public void Tutorial_EndsWhenTheMapPickedOnTheOverviewHasLoaded()
    {
        // Only the step is seeded; picking the second map finishes the tutorial once its world has
        // loaded.
        ServerStandIn.Seed(new PlayerProgressData { TutorialStep = 10 });

        var screen = Play("wait 2", "click Lobby/MapsOverviewScreen/_content/MapPreview(Clone)#2/_button", "wait 2");

        Assert.Contains("Lobby/WorldNavigationBarView/_title \"Lakeside\"", screen);
        Assert.Contains("TutorialEnd: true", _server.WaitFor("analytics event Tutorial_End"));
        // The flag is saved as off.
        Assert.False(PlayerProgression.GetPlayerProgress().TutorialActive);
    }

    [Fact]
    public void PanAndPinch_MoveAndScaleWithinTheirLimits()
    {
        var enter = InFirstTile(coins: 0);
        // Only the map is open, so the drags and the pinch go to the map's Panner.
        Play(enter.Take(3).ToArray());
        var tiles = GamePlayer.Find("Lobby/TileManager/_tileContainer").transform;
        var canvas = GamePlayer.Find("Lobby").GetComponent<Canvas>();

        GamePlayer.Execute("drag Lobby/Panner 0 200", TextWriter.Null);
        // The container moves by more than the 200 dragged.
        Assert.True(tiles.localPosition.y > 200);
        GamePlayer.Execute("drag Lobby/Panner 0 5000", TextWriter.Null);
        // A 5000 drag is held at 1400 from the centre, compared to one decimal place.
        Assert.Equal(1400, tiles.localPosition.magnitude, 1);
        Pinch();
        // On the map, the pinch scales the whole canvas to 2.
        Assert.Equal(2, canvas.scaleFactor, 3);

        foreach (var command in enter.Skip(3)) GamePlayer.Execute(command, TextWriter.Null);
        var blocks = GamePlayer.Find("Lobby/BlockManager/_blocksContainer").transform;
        // Entering the tile puts the map container back at the centre.
        Assert.Equal(Vector3.zero, tiles.localPosition);
        GamePlayer.Execute("drag Lobby/TileBuilderView/_scrollRect 30 -20", TextWriter.Null);
        // In the builder the blocks follow the drag exactly.
        Assert.Equal(new Vector3(30, -20, 0), blocks.localPosition);
        Pinch();
        // Here the pinch scales the blocks to 2.5, and the canvas reads 1, not the 2 set on the
        // map.
        Assert.Equal(2.5f, blocks.localScale.x, 3);
        Assert.Equal(1, canvas.scaleFactor, 3);

        // Two fingers moving apart, for two seconds.
        void Pinch()
        {
            // The first finger is at the origin and the second at x 100, with deltas of 10
            // outward, so they spread. Clearing the touches and running a tenth of a second more
            // end the gesture before the next check.
            Input.SetTouches(new Touch { deltaPosition = new Vector2(-10, 0) }, new Touch { position = new Vector2(100, 0), deltaPosition = new Vector2(10, 0) });
            GamePlayer.Run(2);
            Input.SetTouches();
            GamePlayer.Run(0.1f);
        }
    }
}
