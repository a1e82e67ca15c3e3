/*
 * Tests the game model, the economy models, GameManager and map data against the shipped assets.
 * NewModel builds a GameModel alone over the stored progress. LoadModelScene instead builds a
 * scene with a block manager, an image provider, an inert navigation bar and GameLogic, disables
 * the logic after one frame, adds a GameManager and prepares the logic's model with a chosen star
 * count. LoadWorld then loads a map into that model by stepping frames until the map arrives. The
 * constructor gives each test a new data directory and clears engine, Zenject and cached progress,
 * and the first-launch check relies on this.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using ColorGarden;
using ColorGarden.JsonBuilder;
using Core.HyperEngine.Scripts.Engine;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.EtoE2Migration;
using Game.Scripts.Data;
using Game.Scripts.Game;
using Game.Scripts.Model;
using Infra.AudioManager;
using MideRel.Utils;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

[Collection("Engine")]
public class ModelTests
{
    public class ModelInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IUserModel>().To<UserModel>().AsSingle();
            Container.Bind<IGameModel>().To<GameModel>().AsSingle();
        }
    }

    /// <summary>
    /// An IWorldNavigationBarView that does nothing. Event subscriptions are dropped and setters
    /// without a backing property ignore their values, so the scene needs no real bar UI.
    /// </summary>
    public class NavigationBar : MonoBehaviour, IWorldNavigationBarView
    {
        public event Action<NavigationButtonSign> NavigationButtonClicked { add { } remove { } }
        public string WorldTitle { get; set; }
        public bool IsGallery { get; set; }
        public bool IsVisibleNotifyIndicator { get; set; }
        public IViewAudioManager ViewAudioManager { set { } }
        public void SetActive(bool active) { }
    }

    public ModelTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "model-tests-" + Guid.NewGuid()));
        EnginePlayer.Reset();
        ProjectContext.Reset();
        PlayerProgression.SetPlayerProgressData(null);
    }

    private static GameModel NewModel()
    {
        var model = new GameModel(new UserModel());
        model.SetUserData(PlayerProgression.GetPlayerProgress());
        return model;
    }

    /// <summary>
    /// The lobby's model objects as a scene builds them; the game logic is kept from starting, so
    /// a loaded map reaches only the test.
    /// </summary>
    private static GameModel LoadModelScene(int stars = 0)
    {
        EnginePlayer.RegisterScene(3, "Model", scene =>
        {
            new GameObject("Blocks").AddComponent<BlockManager>();
            new GameObject("Images").AddComponent<TileImageProvider>();
            new GameObject("NavigationBar").AddComponent<NavigationBar>();
            var logic = new GameObject("Logic").AddComponent<GameLogic>();
            logic._gameData = Resources.Load<TextAsset>("GameData");
            logic.WorldsAccess = new[] { "map_1", "map_2" }
                .Select(id => new GameLogic.WorldAccess { Id = id, JsonAsset = Resources.Load<TextAsset>("Maps/" + id) }).ToArray();
            var context = new GameObject("Context").AddComponent<SceneContext>();
            context.Installers.Add(context.gameObject.AddComponent<ModelInstaller>());
        });
        SceneManager.LoadScene(3);
        EnginePlayer.Frame();
        GameLogic.instance.enabled = false;
        new GameObject("GameManager").AddComponent<GameManager>();

        GameModel model = GameLogic.instance.GameModel;
        model.SetUserData(PlayerProgression.GetPlayerProgress());
        model.UserProgression.StarsCollected = stars;
        model.InitializeWorldsPersistence();
        return model;
    }

    private static MapData LoadWorld(GameModel model, string mapId)
    {
        model.OnMapDataIsLoaded += _ => { };
        MapData map = null;
        model.LoadWorld(mapId).Done(data => map = data);
        // The map is parsed on a worker thread and handed back on a later frame.
        for (int i = 0; i < 500 && map == null; i++)
        {
            System.Threading.Thread.Sleep(10);
            EnginePlayer.Frame();
        }
        // A load that has not arrived after 500 rounds of 10 ms plus a frame, about five seconds,
        // leaves this null.
        return map;
    }

    [Fact]
    public void StarsAndHarvest_FollowTheShippedTutorialTile()
    {
        GameModel model = LoadModelScene();
        LoadWorld(model, "map_1");
        var tile = model.GetCurrentTileData(0, 0);
        // The state of tile (0, 0) becomes the current level state, and the blocks added to it
        // below drive the star checks.
        TileState state = model.SetCurrentLevelState(new Vector2Int(0, 0));
        Assert.NotNull(TileImageProvider.instance.GetTileImage("map_1", new Vector2Int(0, 0)));

        // Marking every non-empty block of layers 0 and 1 as drawn gives one third of the star
        // progression.
        for (int x = 0; x < tile.Width; x++)
            for (int y = 0; y < 2; y++)
                for (int z = 0; z < tile.Depth; z++)
                    if (tile.GetBlockId(x, y, z) != 0)
                        state.BlocksAlreadyDrawn.Add(new Vector3Int(x, y, z));
        Assert.Equal(0.3333f, model.CalculateStarProgression(), 3);

        // Half of the two decorations gives the second star's threshold.
        state.BlocksAlreadyDrawn.Add(new Vector3Int(3, 2, 6));
        model.CurrentYHeight = 2;
        model.CurrentTiles = 1;
        Assert.True(model.IsHalfOfRowAlreadyCompleted());
        Assert.Equal(0.6667f, model.CalculateStarProgression(), 3);

        // Two stars give 30 and three give 60, and the GameManager's harvesting total then matches
        // the tile's 60.
        model.UpdateEarnedStarsAndHarvesting(2);
        Assert.Equal(30, state.StarsHarvestingAmount);
        model.UpdateEarnedStarsAndHarvesting(3);
        Assert.Equal(60, state.StarsHarvestingAmount);
        Assert.Equal(60, GameManager.instance.GetHarvestingAmout());
    }

    [Fact]
    public void Worlds_UnlockWhenTheirStarsAreCollected()
    {
        GameModel model = LoadModelScene(stars: 5);
        Assert.True(model.GetWorldStates()[0].IsMapUnlocked);
        Assert.False(model.GetWorldStates()[1].IsMapUnlocked);
        Assert.Equal(6, model.GetWorldStates()[1].RequiredStars);

        // Reset and blank progress data start the second scene from scratch, this time with six
        // stars.
        EnginePlayer.Reset();
        PlayerProgression.SetPlayerProgressData(new PlayerProgressData());
        model = LoadModelScene(stars: 6);
        Assert.True(model.GetWorldStates()[1].IsMapUnlocked);
        // With both maps open, the last unlocked map is map_2, and its map data comes with it.
        model.InitLastUnlockedMap();
        Assert.Equal("map_2", model.LastUnlockedMapDescription.id);
        Assert.Equal(80, model.LastUnlockedMapData.CoinsRvSystem.CoinsRVAmount);
    }

    [Fact]
    public void TileAndWorldState_AreReadBackAfterRestart()
    {
        // Nothing has been saved at this point, so this counts as a first launch.
        Assert.True(PlayerProgression.FirstLaunch);
        GameModel model = NewModel();
        int cachedId = model.UserProgression.CachedId;

        TileState tile = model.GetTileState("map_1", 3, 1);
        tile.EarnedStars = 2;
        tile.BlocksAlreadyDrawn.Add(new Vector3Int(1, 0, 1));
        model.SaveTile(tile);
        model.SaveWorldState(new WorldState { MapId = "map_2", IsMapUnlocked = true, RequiredStars = 6 });
        // The tile save and the world state save together raise CachedId by two.
        Assert.Equal(cachedId + 2, model.UserProgression.CachedId);

        EnginePlayer.Reset();
        // Dropping the cached copy after the reset makes GetPlayerProgress read what was stored,
        // which is no longer a first launch.
        PlayerProgression.SetPlayerProgressData(null);
        PlayerProgressData read = PlayerProgression.GetPlayerProgress();

        Assert.False(PlayerProgression.FirstLaunch);
        Assert.Equal(cachedId + 2, read.CachedId);
        // Tiles are stored under the key that ToStringKey builds from the map id and the tile
        // position.
        TileState readTile = read.TilesPersistency.GetTileState(TileState.ToStringKey("map_1", new Vector2Int(3, 1)));
        Assert.Equal(2, readTile.EarnedStars);
        Assert.True(readTile.ContainsBlock(new Vector3Int(1, 0, 1)));
        Assert.True(read.WorldsPersistence.GetWorldState("map_2").IsMapUnlocked);
    }

    [Fact]
    public void OnlineEnergy_IsPaidOncePerPeriod_DoubledForVip()
    {
        var config = ScriptableObject.CreateInstance<GameResourcesConfig>();
        var vip = ScriptableObject.CreateInstance<VipSubscriptionConfig>();
        GameModel model = NewModel();
        // A subscribed player gets the VIP multiplier on the energy reward.
        model.UserProgression.IsSubscribed = true;
        var userModel = new UserModel { userData = model.UserProgression };
        var online = new OnlineEconomyModel(vip, config, model, userModel);
        var rewards = new List<int>();
        var ticks = 0;
        online.RewardEnergy += rewards.Add;
        online.EnergyTimerTick += _ => ticks++;

        online.Inizialize(DateTime.Now.AddHours(1), DateTime.Now.AddSeconds(-1));
        // Two updates of 0.6 together give exactly one reward and one timer tick.
        online.UpdateEnergy(0.6f);
        online.UpdateEnergy(0.6f);

        // Both configs keep their default field values from CreateInstance, so the expected reward
        // is computed from them rather than written as a fixed number.
        Assert.Equal(new[] { config.EnergyRewardPerDuration * vip.VipEnergyPerDurationMultiplier }, rewards);
        Assert.Equal(1, ticks);
    }

    [Fact]
    public void OfflineGains_AreCappedAndMoveTheTimers()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        var config = ScriptableObject.CreateInstance<GameResourcesConfig>();
        config.EnergyTimerPeriod = 1;
        GameModel model = NewModel();
        model.MaxEnergyAmount = 12;
        model.EnergyPerDuration = 2;
        GameWealth wealth = model.UserProgression.GameWealth;
        // From 8, the six earned energy would make 14, so the cap of 12 applies.
        wealth.BlockEnergy.Amount = 8;
        wealth.BlockEnergy.UpdateDate = DateTime.Now.AddHours(-2.5);
        wealth.PaidCoins.CoinsPerMin = 10;
        wealth.PaidCoins.LastAccumulationCoinsDate = DateTime.Now.AddMinutes(-1.5);

        var offline = new OfflineEconomyModel(config, ScriptableObject.CreateInstance<VipSubscriptionConfig>(), model);
        offline.CalculateAddedOfflineGameResources();

        // 2.5 h overdue is three periods (six energy), capped at 12, with half a period left.
        Assert.Equal(12, wealth.BlockEnergy.Amount);
        Assert.InRange((wealth.BlockEnergy.UpdateDate - DateTime.Now).TotalMinutes, 29, 31);
        // Two whole coin periods at 10 each, paid at the offline rate of 0.8.
        Assert.Equal(16, wealth.PaidCoins.Amount, 3);
        Assert.True(wealth.PaidCoins.LastAccumulationCoinsDate > DateTime.Now);

        // Away longer than the caps cover: the time beyond them is dropped, so both next dates
        // come within a period from now and a later start pays nothing more.
        wealth.BlockEnergy.UpdateDate = DateTime.Now.AddHours(-200);
        wealth.PaidCoins.LastAccumulationCoinsDate = DateTime.Now.AddDays(-2);
        offline.CalculateAddedOfflineGameResources();
        Assert.InRange((wealth.BlockEnergy.UpdateDate - DateTime.Now).TotalHours, 0, 1);
        Assert.InRange((wealth.PaidCoins.LastAccumulationCoinsDate - DateTime.Now).TotalMinutes, 0, 1);
    }

    [Fact]
    public void GameManager_AnnouncesEnergySubscriptionAndResync()
    {
        // The GameManager sits on a bare object, and its events are recorded in the order they are
        // raised.
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        var raised = new List<string>();
        manager.UpdatedEnergyAmount += (type, trigger, amount) => raised.Add($"{type} {trigger} {amount}");
        manager.UpgradeGameResources += () => raised.Add("upgrade");
        manager.VipPurchaseCompleted += () => raised.Add("vip");
        manager.ResetBoost += () => raised.Add("reset");
        manager.DoSyncEconomy += () => raised.Add("sync");
        int cachedId = PlayerProgression.GetPlayerProgress().CachedId;

        // The Normal update passed false is not announced, yet block energy still ends at 4.
        manager.UpdateBlockEnergyAmount(3, BlockEnergyType.TileAccess, "TileAccess");
        manager.UpdateBlockEnergyAmount(4, BlockEnergyType.Normal, "RV_Completed", false);
        // Coin rewards add up: 25 + 5 = 30 paid coins.
        manager.RewardCoinsAmount(25);
        manager.RewardCoinsAmount(5);
        // Switching the subscription on and then off ends with IsSubscribed false in saved
        // progress.
        manager.SetSubscription(true);
        manager.SetSubscription(false);
        EnginePlayer.Pause(true);
        EnginePlayer.Pause(false);

        Assert.Equal(new[] { "TileAccess TileAccess 3", "upgrade", "vip", "reset", "sync" }, raised);
        Assert.Equal(4, manager.GetBlockEnergy().Amount);
        Assert.Equal(30, manager.GetPaidCoinsAmount());
        Assert.False(PlayerProgression.GetPlayerProgress().IsSubscribed);
        Assert.Equal(cachedId + 6, PlayerProgression.GetPlayerProgress().CachedId);
    }

    [Fact]
    public void TileMapData_OrdersTheShippedTileBlocks()
    {
        LoadModelScene();
        // map_1 is read straight from its JSON, not through the model.
        var map = JsonUtil.Deserialize<MapData>(Resources.Load<TextAsset>("Maps/map_1").text);
        var tutorialTile = map._tiles[0, 0];
        var vipTile = map._tiles[3, 1];

        Assert.Equal(1, tutorialTile.GetBlockId(new Vector3Int(7, 0, 1)));
        // GetTileBlocksOrdered groups a layer's blocks by block id. Layer 0 holds six of id 1, and
        // layer 2 holds the ids 176 and 177 in that order.
        Assert.Equal(6, tutorialTile.GetTileBlocksOrdered(0).Single(g => g.Key == 1).Count());
        Assert.Equal(new[] { 176, 177 }, tutorialTile.GetTileBlocksOrdered(2).Select(g => g.Key));
        // Block 178 is the premium decoration, and the library test confirms that it is VIP.
        Assert.True(vipTile.IsVIP);
        // The premium decoration sorts after the free one.
        Assert.Equal(new[] { 176, 178 }, vipTile.GetTileBlocksOrdered(2).Select(g => g.Key));
    }

    [Fact]
    public void BlocksLib_ReadsTheShippedLibrary()
    {
        var blocksLib = (BlocksLib) EnginePlayer.LoadAsset(typeof(BlocksLib));
        // A snapshot of the list as serialized in the asset, taken before DeserializeFromJson
        // runs.
        var asset = blocksLib.BlockList.Select(b => $"{b.Id} {b.Name} {b.IsVIP} {b.ImageFileNamesJSON[0]}").ToList();

        blocksLib.DeserializeFromJson();

        // Reading the JSON must give the same ids, names, VIP flags and first image names in the
        // same order.
        Assert.Equal(asset, blocksLib.BlockList.Select(b => $"{b.Id} {b.Name} {b.IsVIP} {b.ImageFileNamesJSON[0]}"));
        Assert.Contains(blocksLib.BlockList, b => b.Id == (int) BlockType.Cylinder);
        Assert.True(blocksLib.BlockList.Single(b => b.Id == 178).IsVIP);
    }

    [Fact]
    public void JsonBlocksBuilder_CountsTheMapBlocksPerLayer()
    {
        var builder = new GameObject("Builder").AddComponent<JsonBlocksBuilder>();
        builder._mapToBuild = Resources.Load<TextAsset>("Maps/map_2");
        builder._blocksLib = (BlocksLib) EnginePlayer.LoadAsset(typeof(BlocksLib));
        // Runs Do, splits the returned printout into lines and parses the last line that starts
        // with the AllBlocksForMap1 key.
        string json = ServerStandIn.Printed(builder.Do).Split('\n').Last(line => line.StartsWith("{\"AllBlocksForMap1\""));
        var output = JsonConvert.DeserializeObject<JsonOutput>(json);
        // AllBlocksForMap1 holds one entry per layer of map_2, and each entry counts blocks by
        // name.
        Assert.Equal(16, output.AllBlocksForMap1[0].Blocks["Grass"]);
        Assert.Equal(2, output.AllBlocksForMap1[1].Blocks["Bush"]);
        Assert.Equal(3, output.AllBlocksForMap1[1].Blocks["Flowers"]);
        Assert.Equal(new[] { 2, 2, 1 }, new[] { "Tree", "House", "Fountain" }.Select(n => output.AllBlocksForMap1[2].Blocks[n]));
        Assert.Equal(4, output.AllLevelsBlocks.Count);
        Assert.Equal(2, output.AllLevelsBlocks[3][2].Blocks.Count);
    }
}
