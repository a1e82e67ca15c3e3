/*
 * Plays a returning player's lobby through whole command scripts and checks the printed screen,
 * the saved progress and the events that reach _server. Each test seeds progress with Returning,
 * optionally adjusted by a setup delegate, then drives the game with Play and continues the same
 * run with Then. Results are read three ways: from the screen text, from Saved (the progress as
 * the game keeps it), and from _server's recorded requests via WaitFor, Events and Count. Static
 * switches such as the billing client's payment and the video availability flag are shared across
 * the Engine collection, so a test that changes one sets it back.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using Billing;
using ColorGarden;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's economy, out-of-energy, store, VIP and saving jobs, played through the program's
/// start and commands against the server stand-in, for a player past the tutorial.
/// </summary>
[Collection("Engine")]
public class PlayATests : IDisposable
{
    /// <summary>
    /// A whole command, not a path prefix: it opens the first map from the overview, and the tests
    /// that work on tiles pass it first.
    /// </summary>
    private const string Map = "click Lobby/MapsOverviewScreen/_content/MapPreview(Clone)/_button";
    /// <summary>
    /// Path prefixes of the top panel's coin and energy views and of the out-of-energy popup,
    /// joined with child names in screen lines and click commands.
    /// </summary>
    private const string Coins = "Lobby/TopPanelView/_coinsViewContainer/CoinsView/";
    private const string Energy = "Lobby/TopPanelView/_energyViewContainer/BlockBoxView/";
    private const string OutOfEnergy = "Lobby/OutOfEnergyPopup/";

    /// <summary>
    /// Each test instance gets its own server on a free port, so tests never share recorded events.
    /// </summary>
    private readonly ServerStandIn _server = new ServerStandIn(ServerStandIn.FreePort());

    /// <summary>
    /// xUnit builds a new instance per test, so every test points the game at an empty temporary
    /// data directory and starts without a previous test's save.
    /// </summary>
    public PlayATests() =>
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory("play-a").FullName);

    /// <summary>
    /// Stops this test's server; the unreachable-server test disposes it early, before the test
    /// ends.
    /// </summary>
    public void Dispose() => _server.Dispose();

    /// <summary>A returning player's data (terms accepted, no tutorial) as the setup leaves it.</summary>
    private static PlayerProgressData Returning(int energy, Action<PlayerProgressData> setup = null)
    {
        // CachedId is set here; one store test overrides it to 100 for its second seeded player.
        var data = new PlayerProgressData { TutorialActive = false, CachedId = 1 };
        // Both accrual dates lie an hour ahead, so by default no offline coins or energy are added
        // on start; tests that check accrual overwrite them with past dates.
        data.GameWealth.PaidCoins = new PaidCoins { Amount = 100, LastAccumulationCoinsDate = DateTime.Now.AddHours(1) };
        data.GameWealth.BlockEnergy = new BlockEnergy { Amount = energy, UpdateDate = DateTime.Now.AddHours(1) };
        return ServerStandIn.Seed(data, setup);
    }

    /// <summary>
    /// Starts the program with the seeded data and runs the commands, returning the printed screen;
    /// Then continues the already running game.
    /// </summary>
    private string Play(params string[] commands) => _server.Play(commands);

    private static string Then(params string[] commands) => ServerStandIn.Then(commands);

    /// <summary>
    /// Read afresh on every access, so each assertion sees the progress as saved at that moment.
    /// </summary>
    private static PlayerProgressData Saved => PlayerProgression.GetPlayerProgress();

    /// <summary>A tile whose earned stars harvest 1440 coins a day: one coin a minute.</summary>
    private static void Harvesting(PlayerProgressData data) => data.TilesPersistency.AddTile(
        new TileState { MapId = "map_1", Coords = new Coords2D { x = 1, y = 0 }, EarnedStars = 1, StarsHarvestingAmount = 1440 });

    [Fact]
    public void TopPanel_AddsOfflineEnergy_CountsTheHarvestDown_AndCollectsIt()
    {
        Returning(3, data =>
        {
            // Adds the one-coin-a-minute tile, so there is a harvest to count down and collect.
            Harvesting(data);
            // Away 0.6 h (2.4 energy periods) and 10.5 min (11 harvest periods at 2 coins, 0.8 offline).
            data.GameWealth.BlockEnergy.UpdateDate = DateTime.Now.AddHours(-0.6);
            data.GameWealth.PaidCoins = new PaidCoins { Amount = 100, CoinsPerMin = 2, LastAccumulationCoinsDate = DateTime.Now.AddMinutes(-10.5) };
        });

        // Only 1.5 seconds pass, so the values on screen come from the offline time set up above.
        var screen = Play("wait 1.5");
        Assert.Contains(Energy + "_blockEnergyAmountTxt \"6\"", screen);
        // 11 harvest periods at 2 coins, paid at the 0.8 offline rate, give 17.6 coins; 100 + 17.6
        // = 117.6, which the label rounds to 118.
        Assert.Contains(Coins + "_coinAmountLabel \"118\"", screen);
        Assert.Contains(Coins + "_timerState/_collectTimerText \"COLLECT IN: 00:00:2", screen);
        Assert.Contains(Coins + "_infoCoinPerMin \"2 / HOUR\"", screen);

        // The harvest collection is started directly on the view rather than by a click command,
        // and the popup is then driven with Then.
        UnityEngine.Object.FindObjectOfType<CoinsView>().CollectHarvestedCoins();
        screen = Then("wait 0.5", "screen", "click Lobby/CollectHarvestingPopup/_collectButton");
        Assert.Contains("Lobby/CollectHarvestingPopup/_coinsAmountText \"1.0\"", screen);
        // The popup's 1.0 collected coin is added to the 117.6 held: 117.6 + 1.0 = 118.6, compared
        // to 3 decimal places.
        Assert.Equal(118.6, Saved.GameWealth.PaidCoins.Amount, 3);
    }

    [Fact]
    public void TopPanel_RefillsEnergyByTheVipMultiplier_AndAnAdDoublesTheHarvest()
    {
        Returning(3, data =>
        {
            Harvesting(data);
            data.IsSubscribed = true;
            // The refill date falls one second ahead, inside the wait below, so the subscriber's
            // refill lands during the run and takes energy from 3 to 5.
            data.GameWealth.BlockEnergy.UpdateDate = DateTime.Now.AddSeconds(1);
        });

        Assert.Contains(Energy + "_blockEnergyAmountTxt \"5\"", Play("wait 1"));

        UnityEngine.Object.FindObjectOfType<CoinsView>().CollectHarvestedCoins();
        Then("wait 0.5", "click Lobby/CollectHarvestingPopup/_watchAdAndMultiplyButton", "wait 2");
        // Watching the ad doubles the harvested 1.2 coins, so 2.4 is added to the 100 held.
        Assert.Equal(100 + 2 * 1.2, Saved.GameWealth.PaidCoins.Amount, 3);
    }

    [Fact]
    public void OutOfEnergy_AdCreditsAPack_CountedPerMap_NotifyMeIsKept_RefillOpensTheStore()
    {
        // Zero energy, so buying the first tile with energy opens the out-of-energy popup.
        Returning(0);

        // The script turns on notify-me, claims the rewarded video's energy pack and submits it;
        // the "screen" steps print the popup with its switch on and then the claim popup.
        var screen = Play(Map, "wait 1", "click Lobby/TileManager/_tileContainer/WorldTile[1,0]",
            "click Lobby/SpentEnergyForColorTilePopup/_submitButton", "click " + OutOfEnergy + "_switchButton", "screen",
            "click " + OutOfEnergy + "_getRewardButton", "wait 2", "screen", "click Lobby/EnergyFromRV/_submitButton", "wait 2");

        Assert.Contains(OutOfEnergy + "_switchButton [button] [image switch_on]", screen);
        Assert.Contains("Lobby/EnergyFromRV/_amountText \"1 PACK\"", screen);
        // Only the text after the last "scene " marker is checked, so the energy label is the one
        // shown after the claim and not an earlier print.
        Assert.Contains(Energy + "_blockEnergyAmountTxt \"1\"", screen.Split("scene ").Last());
        Assert.Equal(1, Saved.GameWealth.BlockEnergy.Amount);
        // The claimed ad is counted under the map's id, here map_1.
        Assert.Equal(1, Saved.EnergyRVCounters["map_1"]);
        Assert.True(Saved.IsNotifyMe);

        // The ad's energy and the energy spent on a tile reach the collector with their triggers;
        // each popup's close names what opened it, the outer one's after the inner one's.
        Then("click Lobby/TileManager/_tileContainer/WorldTile[1,0]", "click Lobby/SpentEnergyForColorTilePopup/_submitButton", "wait 1");
        // Events are sent as separate requests, so the test waits for the last expected one before
        // reading the recorded list.
        _server.WaitFor("TriggeredBy: \"TileAccess\"");
        var energy = _server.Events("Energy_Update");
        Assert.Contains(energy, e => e.Contains("TriggeredBy: \"RV_Completed\"") && e.Contains("EnergyAmount: 1\n"));
        Assert.Contains(energy, e => e.Contains("TriggeredBy: \"TileAccess\"") && e.Contains("EnergyAmount: 0\n"));
        // Closing order: the tile purchase popup, the ad claim popup, then the out-of-energy popup
        // after its inner one, then the second tile purchase.
        Assert.Equal(new[] { "Bought Tile (1, 0) ForEnergy", "RV Claim Energy", "OutOfEnergy", "Bought Tile (1, 0) ForEnergy" },
            _server.Events("Popup_Closed").Select(e => e.Split("TriggeredBy: \"")[1].Split('"')[0]));
    }

    [Fact]
    public void OutOfEnergy_AtTheDailyAdLimit_OffersNoVideo_AndRefillOpensTheStore()
    {
        // The next allowed ad time for map_1 lies an hour ahead, so the popup shows its video
        // button switched off.
        Returning(0, data => data.NextEnergyRVDates["map_1"] = DateTime.Now.AddHours(1));

        var screen = Play(Map, "wait 1", "click Lobby/TileManager/_tileContainer/WorldTile[1,0]",
            "click Lobby/SpentEnergyForColorTilePopup/_submitButton", "screen", "click " + OutOfEnergy + "_submitButton");

        Assert.Contains(OutOfEnergy + "_getRewardButton [button off]", screen);
        // The refill button opens the store, whose energy_10 product is on the last printed scene.
        Assert.Contains("Lobby/PurchaseStore/_productsContent/energy_10 [button]", screen.Split("scene ").Last());
    }

    [Fact]
    public void Store_OpensFromBothPanels_BillingAnswersUnpaid_NothingIsCredited_CloseReturns()
    {
        Returning(5);

        // The store opens from the energy panel's add button and from the bottom panel's store
        // button; the coins_1000 purchase is left unpaid, so billing returns without payment.
        var screen = Play("click " + Energy + "_addMoreButton", "click Lobby/PurchaseStore/_closeButton",
            "click Lobby/BottomPanelView/_storeButton/_button", "click Lobby/PurchaseStore/_productsContent/coins_1000", "wait 1",
            "click Lobby/PurchaseStore/_closeButton");

        Assert.Contains(Coins + "_coinAmountLabel \"100\"", screen.Split("scene ").Last());
        // With the purchase unpaid, the coins stay at the seeded 100.
        Assert.Equal(100, Saved.GameWealth.PaidCoins.Amount);
        var events = _server.WaitFor("TriggeredBy: \"BottomPanel/StoreButton\"");
        Assert.Contains("TriggeredBy: \"TopPanel/AddMoreEnergyButtonClicked\"", events);
        // Each event is its own request, so the last close can arrive after the bottom panel's open.
        _server.WaitFor("analytics event Store_Closed", times: 2);
        Assert.Equal(2, _server.Count("analytics event Store_Closed"));
    }

    [Fact]
    public void Store_APaidPurchase_IsCredited_AndSavedLocallyAndOnTheServer()
    {
        Returning(5);

        Play("click " + Coins + "_addMoreButton");
        // Marks the next purchase as paid before the product is clicked; without it billing
        // answers unpaid as in the test above.
        BillingClient.PayNextPurchase();
        Then("click Lobby/PurchaseStore/_productsContent/coins_1000", "wait 3");

        // The 1000-coin product is added to the seeded 100.
        Assert.Equal(1100, Saved.GameWealth.PaidCoins.Amount);
        Assert.Contains("data saved", _server.WaitFor("data saved"));

        // A VIP purchase completed while the store is open closes it; after the reload and the
        // subscription's end, the store opens and closes once more: two closes are sent.
        GameManager.instance.SetSubscription(true);
        Then("wait 1", "click Lobby/VipMemberPopup/_closeButton", "wait 1");
        GameManager.instance.SetSubscription(false);
        Then("click Lobby/BottomPanelView/_storeButton/_button", "click Lobby/PurchaseStore/_closeButton", "wait 1");
        _server.WaitFor("analytics event Store_Closed", times: 2);
        // An extra second passes before counting, so a third close sent late would show in the
        // count.
        Then("wait 1");
        Assert.Equal(2, _server.Count("analytics event Store_Closed"));

        // A subscriber whose subscription ends while the lobby runs: the regular store's purchase is saved.
        Returning(5, data => { data.IsSubscribed = true; data.CachedId = 100; });
        Play();
        GameManager.instance.SetSubscription(false);
        // Saves are counted before the purchase, so the wait below expects exactly one more.
        var saves = _server.Count("data saved");
        Then("click " + Coins + "_addMoreButton");
        BillingClient.PayNextPurchase();
        Then("click Lobby/PurchaseStore/_productsContent/coins_1000", "wait 3");
        _server.WaitFor("data saved", times: saves + 1);
    }

    [Fact]
    public void Vip_TheButtonAndAVipTileOnTheMapAndInTheGalleryOfferIt_ASubscriptionShowsTheMemberPopup_ReloadsAndSaves()
    {
        Returning(5);

        // Opens VIP from the bottom panel button, closes it, then clicks tile [3,1], the map's VIP
        // tile.
        var screen = Play(Map, "wait 1", "click Lobby/BottomPanelView/_vipButton/_button", "click Lobby/VipPopup/_closeButton",
            "click Lobby/TileManager/_tileContainer/WorldTile[3,1]");
        Assert.Contains("Lobby/VipPopup/_packsPerDayLabel \"100% More packs per day\"", screen);
        Assert.Contains("TriggeredBy: \"Pressed premium level\"", _server.WaitFor("Pressed premium level"));
        // The gallery's VIP tile (the sixth by order) offers it again.
        Assert.Contains("Lobby/VipPopup/_subscribeButton", Then("click Lobby/VipPopup/_closeButton", "click Lobby/GalleryButton/_button",
            "wait 1", "click Lobby/GalleryUI/_panel/_gridContainer/TilePreview(Clone)#6/_button", "wait 1"));

        // Billing answers the trial unpaid, then pays for the subscription.
        Then("click Lobby/VipPopup/_trialButton", "wait 1");
        // The trial was clicked without a paid purchase queued, so the player stays unsubscribed.
        Assert.False(Saved.IsSubscribed);
        BillingClient.PayNextPurchase();
        // The member popup is printed before it is closed, which is why its path appears in the
        // screen.
        screen = Then("click Lobby/VipPopup/_subscribeButton", "wait 1", "screen", "click Lobby/VipMemberPopup/_closeButton", "wait 1");
        Assert.Contains("Lobby/VipMemberPopup/", screen);
        Assert.True(Saved.IsSubscribed);
        Assert.Contains("data saved", _server.WaitFor("data saved"));
        // The energy shown after the subscription's reload is read from the last scene only.
        Assert.Contains(Energy + "_blockEnergyAmountTxt \"10\"", screen.Split("scene ").Last());
    }

    [Fact]
    public void Vip_APremiumBlockWithoutASubscription_OffersIt()
    {
        const string blocks = "click Lobby/BlockManager/_blocksContainer/";
        const string button = "click Lobby/BlockSelectorView/_blockButtonContainer/BlockButton(Clone)";
        // Seeded as a subscriber so the VIP tile [3,1] can be entered and blocks placed on it
        // before the subscription ends.
        Returning(5, data => data.IsSubscribed = true);
        Play(Map, "wait 1", "click Lobby/TileManager/_tileContainer/WorldTile[3,1]", "click Lobby/SpentEnergyForColorTilePopup/_submitButton", "wait 1",
            button, blocks + "Block[0,0,0]", blocks + "Block[0,0,1]", blocks + "Block[1,0,0]", blocks + "Block[1,0,1]", "wait 1",
            button, blocks + "Block[1,1,0]", "wait 3");

        // The subscription ends; the top row's fountain is a premium block.
        GameManager.instance.SetSubscription(false);
        // "#2" names the second block button, the premium fountain, picked after the subscription
        // has ended.
        var screen = Then(button + "#2", "wait 1");

        Assert.Contains("Lobby/VipPopup/_subscribeButton", screen);
        Assert.Contains("TriggeredBy: \"Pressed premium decoration\"", _server.WaitFor("Pressed premium decoration"));
    }

    [Fact]
    public void WithNoVideoAvailable_TheOutOfEnergyAdCreditsNothing_AndTheHarvestAdButtonStops()
    {
        Returning(0, Harvesting);
        // A static flag shared by the Engine collection; the finally block restores it so later
        // tests get videos.
        IronSource.RewardedVideoAvailable = false;
        try
        {
            var screen = Play(Map, "wait 1", "click Lobby/TileManager/_tileContainer/WorldTile[1,0]",
                "click Lobby/SpentEnergyForColorTilePopup/_submitButton", "click " + OutOfEnergy + "_getRewardButton", "wait 2");
            // Without a video no claim popup opens, and the player is not taken into the tile
            // either.
            Assert.DoesNotContain("EnergyFromRV", screen);
            Assert.DoesNotContain("TileBackButtonView", screen);
            Assert.Equal(0, Saved.GameWealth.BlockEnergy.Amount);
            // No ad was shown, so no RV_Shown event reaches the server.
            Assert.Equal(0, _server.Count("analytics event RV_Shown"));

            UnityEngine.Object.FindObjectOfType<CoinsView>().CollectHarvestedCoins();
            Then("wait 0.5", "click Lobby/CollectHarvestingPopup/_watchAdAndMultiplyButton", "wait 2");
            // The harvest popup's ad button is left disabled once no video could be played.
            Assert.False(GamePlayer.Find("Lobby/CollectHarvestingPopup/_watchAdAndMultiplyButton").GetComponent<UnityEngine.UI.Button>().enabled);
            // Neither ad credited anything, so the coins stay at 100.
            Assert.Equal(100, Saved.GameWealth.PaidCoins.Amount);
        }
        finally { IronSource.RewardedVideoAvailable = true; }
    }

    [Fact]
    public void Saving_WithTheServerUnreachable_KeepsTheLocalSave()
    {
        Returning(5);
        var screen = Play();
        // The server is stopped before the subscription changes, so the save that follows cannot
        // reach it.
        _server.Dispose();

        GameManager.instance.SetSubscription(true);
        Then("wait 2");

        Assert.Contains("scene Lobby", screen);
        // The change is still written to the local save under the PlayerProgress key.
        Assert.Contains("\"IsSubscribed\":true", PlayerPrefs.GetString("PlayerProgress"));
    }
}
