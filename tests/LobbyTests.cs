/*
 * Runs lobby controllers against a lobby scene assembled from code. The scene has real views, a
 * GameLogic loaded with the shipped game data and two maps, and a SceneContext that uses
 * LobbyInstaller. The constructor resets the engine, Zenject's project context and the cached
 * progress, then loads the scene and keeps its container. Each test resolves views, models and
 * controllers from that container. Buttons are pressed by invoking their onClick after Child finds
 * them by object name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using Assets.Scripts;
using Billing;
using ColorGarden;
using ColorGarden.BottomPanel;
using ColorGarden.Configurations;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Controllers;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Model;
using Game.Scripts.UI;
using Infra.Controllers.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

[Collection("Engine")]
public class LobbyTests
{
    /// <summary>
    /// Analytics and the tile progress view are both DispatchProxy objects over the analytics log
    /// type, so the tests can read the calls made on them.
    /// </summary>
    public class LobbyInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<ControllerFactory>().AsSingle();
            Container.Bind<IUserModel>().To<UserModel>().AsSingle();
            Container.Bind<IGameModel>().To<GameModel>().AsSingle();
            Container.BindInstance(DispatchProxy.Create<IAnalyticsService, AdTests.AnalyticsLog>());
            Container.BindInstance(DispatchProxy.Create<ITileProgressView, AdTests.AnalyticsLog>());
            Container.BindInstance((MapsOverviewScreenConfiguration)EnginePlayer.LoadAsset(typeof(MapsOverviewScreenConfiguration)));
            // Transient bindings give every Create a new controller.
            Container.Bind<PopupController<IPopup, PopupControllerResult>>().AsTransient();
            Container.Bind<MapsOverviewScreenController>().AsTransient();
        }
    }

    private readonly DiContainer _container;

    /// <summary>
    /// A lobby scene with the real views (a popup, the maps overview, the bottom panel, the store)
    /// and the game logic holding the shipped maps; map_2 needs 6 stars.
    /// </summary>
    public LobbyTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "lobby-tests-" + Guid.NewGuid()));
        EnginePlayer.Reset();
        ProjectContext.Reset();
        // Clearing the cached progress makes the next GetPlayerProgress read the stored data
        // again.
        PlayerProgression.SetPlayerProgressData(null);
        EnginePlayer.RegisterScene(3, "Lobby", scene =>
        {
            new GameObject("Blocks").AddComponent<BlockManager>();
            new GameObject("Images").AddComponent<TileImageProvider>();
            new GameObject("Bar").AddComponent<WorldNavigationBarView>();
            var logic = new GameObject("Logic").AddComponent<GameLogic>();
            logic._gameData = Resources.Load<TextAsset>("GameData");
            logic.WorldsAccess = new[] { "map_1", "map_2" }
                .Select(id => new GameLogic.WorldAccess { Id = id, JsonAsset = Resources.Load<TextAsset>("Maps/" + id) }).ToArray();
            new GameObject("Popup").AddComponent<Popup>();
            new GameObject("Overview").AddComponent<MapsOverviewScreen>();
            new GameObject("BottomPanel").AddComponent<BottomPanelView>();
            new GameObject("GameManager").AddComponent<GameManager>();
            new GameObject("Store").AddComponent<PurchaseStoreUI>();
            var configuration = (MapsOverviewScreenConfiguration)EnginePlayer.LoadAsset(typeof(MapsOverviewScreenConfiguration));
            configuration.MapPreviewPrefab = EnginePlayer.Prefab("MapPreview").AddComponent<MapPreview>();
            var context = new GameObject("Context").AddComponent<SceneContext>();
            context.Installers.Add(context.gameObject.AddComponent<LobbyInstaller>());
        });
        SceneManager.LoadScene(3);
        EnginePlayer.Frame();
        // One frame is stepped so the scene exists before its SceneContext is looked up.
        _container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
    }

    /// <summary>
    /// Follows a slash-separated path one child name at a time. First throws if any name is
    /// missing, which fails the test.
    /// </summary>
    private static Transform Child(Component view, string path) =>
        path.Split('/').Aggregate(view.transform, (parent, name) => parent.Cast<Transform>().First(child => child.name == name));

    /// <summary>
    /// Calls the button's onClick directly, with no input events.
    /// </summary>
    private static void Click(Component view, string button) => Child(view, button).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void PopupController_CompletesSubmittedOnSubmit_AndNotSubmittedOnClose()
    {
        var popup = (Popup)_container.Resolve<IPopup>();
        // Each pass starts a new controller on the same popup. Submit must complete it with
        // Submitted true and close with Submitted false, both as completed results rather than
        // cancellations.
        foreach (var (button, submitted) in new[] { ("_submitButton", true), ("_closeButton", false) })
        {
            var controller = _container.Resolve<ControllerFactory>().Create<PopupController<IPopup, PopupControllerResult>>();
            controller.Start();
            Click(popup, button);

            Assert.True(controller.Completion.IsCompleted);
            var result = controller.Completion.Result;
            Assert.True(result.IsCompleted);
            Assert.Equal(submitted, result.Result.Submitted);
        }
    }

    [Fact]
    public void MapsOverview_UnlocksMapsWhoseStarsAreMet_AndCompletesWithThePickedMap()
    {
        var model = (GameModel)_container.Resolve<IGameModel>();
        model.SetUserData(PlayerProgression.GetPlayerProgress());
        model.InitializeWorldsPersistence();
        // Six stars are met only after the world states exist, so the single map_2 unlock event is
        // expected from the controller's Start.
        model.UserProgression.StarsCollected = 6;
        var analytics = ((AdTests.AnalyticsLog)(object)_container.Resolve<IAnalyticsService>()).Calls;
        var overview = (MapsOverviewScreen)_container.Resolve<IMapsOverviewScreen>();

        var controller = _container.Resolve<ControllerFactory>().Create<MapsOverviewScreenController>();
        controller.Start();

        Assert.Equal(new[] { "SendMapUnlockEvent map_2" }, analytics);
        // The second preview's locked overlay is hidden, and the unlock is saved in the model's
        // world states.
        Assert.False(Child(overview.GetMapAt(1), "_lockedState").gameObject.activeSelf);
        Assert.True(model.GetWorldStates()[1].IsMapUnlocked);
        Click(overview.GetMapAt(1), "_button");

        Assert.True(controller.Completion.IsCompleted);
        Assert.Equal("map_2", controller.Completion.Result.Result.MapId);
        // The overview is hidden and the previews under _content are destroyed only once a frame
        // has run.
        EnginePlayer.Frame();
        Assert.False(overview.gameObject.activeSelf);
        Assert.Equal(0, Child(overview, "_content").childCount);
    }

    [Fact]
    public void Store_CreditsAndReportsAPurchaseOnlyWhenBillingPays()
    {
        var store = (PurchaseStoreUI)_container.Resolve<IPurchaseStoreUI>();
        var purchases = new List<string>();
        store.Purchased += (type, amount) => purchases.Add(type + " " + amount);
        // The starting balance comes from saved progress, so both checks compare against it.
        var coins = GameManager.instance.GetPaidCoins().Amount;

        // Without a paid purchase queued in BillingClient, buying fires no Purchased event and
        // leaves coins unchanged.
        Click(store, "_productsContent/coins_1000");
        Assert.Empty(purchases);
        Assert.Equal(coins, GameManager.instance.GetPaidCoins().Amount);

        // PayNextPurchase lets the next purchase succeed. The store then reports the coin type
        // with 1000 and credits the same amount.
        BillingClient.PayNextPurchase();
        Click(store, "_productsContent/coins_1000");
        Assert.Equal(new[] { "Coin 1000" }, purchases);
        Assert.Equal(coins + 1000, GameManager.instance.GetPaidCoins().Amount);
    }
}
