// The start: boots the game as Unity's player would, under the engine stand-in of stubs/, and
// reads typed commands (screen, click PATH, drag PATH DX DY, type PATH TEXT, wait SECONDS, quit) on
// standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.Scripts;
using Assets.Scripts.UI;
using Billing;
using ColorGarden;
using ColorGarden.BottomPanel;
using ColorGarden.Configurations;
using ColorGarden.Installers;
using ColorGarden.Load;
using ColorGarden.Load.View;
using ColorGarden.Lobby;
using ColorGarden.Lobby.GDPR;
using ColorGarden.Lobby.Views;
using ColorGarden.Lobby.Views.Popups;
using ColorGarden.TileBuilder;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Game.Popups;
using Game.Scripts.UI;
using Game.Scripts.UI.Game;
using Game.Scripts.UI.GameTopPanel;
using Infra.AtoB;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

public static class GamePlayer
{
    /// <summary>The game's page in the store, where the rate-us offer sends the player.</summary>
    private const string StorePage = "market://details?id=com.example.game";

    /// <summary>Registers the scenes, loads scene 0 and runs the first frames.</summary>
    public static void Boot()
    {
        EnginePlayer.Install();
        // A build in debug mode is a development build (its debug panel shows the toggle button).
        EnginePlayer.DebugBuild = GameConfiguration.DebugMode;
        // The project context: every installer asset of Assets/, then the project's installer.
        var assets = typeof(ProjectContextInstaller).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(ScriptableObjectInstaller)) && !t.IsAbstract)
            .Select(EnginePlayer.LoadAsset).OfType<ScriptableObjectInstaller>();
        var project = new GameObject("ProjectContext");
        Object.DontDestroyOnLoad(project);
        ProjectContext.Instance.Install(assets, new[] { project.AddComponent<ProjectContextInstaller>() });
        EnginePlayer.RegisterScene(0, "Init", _ => new GameObject("InitSceneEntryPoint").AddComponent<InitSceneEntryPoint>());
        EnginePlayer.RegisterScene(1, "Load", _ => BuildLoad());
        EnginePlayer.RegisterScene(2, "Lobby", _ => BuildLobby());
        SceneManager.LoadScene(0);
        Run(1f);
    }

    /// <summary>The load scene: its context, the terms popup (hidden until needed) and its entry.</summary>
    private static void BuildLoad()
    {
        var root = Root<LoaderSceneContextInstaller>("Load");
        View<TermsPopup>(root, false);
        View<LoadSceneEntryPoint>(root);
    }

    /// <summary>
    /// The lobby scene: its context, the singletons (the block manager before the game logic), the
    /// views the lobby and tile builder controllers use, the popups and stores hidden, its entry last.
    /// </summary>
    private static void BuildLobby()
    {
        var root = Root<GameSceneContextInstaller>("Lobby");
        var context = root.GetComponent<SceneContext>();
        var atoB = ScriptableObject.CreateInstance<AtoBConfigurationInstaller>();
        Set(atoB, "_configuration", new AtoBConfiguration
        {
            Prefabs = new AtoBPrefabs { CoinMovingObject = EnginePlayer.Prefab("Coin"), PackMovingObject = EnginePlayer.Prefab("Pack") },
            MotionPreset = ScriptableObject.CreateInstance<MotionPresetScriptable>(),
        });
        var overview = ScriptableObject.CreateInstance<MapsOverviewScreenInstaller>();
        var configuration = (MapsOverviewScreenConfiguration)EnginePlayer.LoadAsset(typeof(MapsOverviewScreenConfiguration));
        configuration.MapPreviewPrefab = EnginePlayer.Prefab("MapPreview").AddComponent<MapPreview>();
        Set(overview, "_configuration", configuration);
        context.ScriptableObjectInstallers.AddRange(new ScriptableObjectInstaller[] { atoB, overview });

        var blockManager = View<BlockManager>(root);
        Set(blockManager, "_blockPrefab", EnginePlayer.Prefab("Block").AddComponent<TileBlockView>());
        var logic = View<GameLogic>(root);
        logic._gameData = Resources.Load<TextAsset>("GameData");
        logic.WorldsAccess = new[] { "map_1", "map_2" }
            .Select(id => new GameLogic.WorldAccess { Id = id, JsonAsset = Resources.Load<TextAsset>("Maps/" + id) }).ToArray();
        var tileManager = View<TileManager>(root);
        Set(tileManager, "_tilePrefab", EnginePlayer.Prefab("Tile").AddComponent<TileView>());
        var preview = EnginePlayer.Prefab("TilePreview").AddComponent<TilePreview>();
        Array<Image>(preview, "_progressObjects", 3);
        var gallery = View<GalleryUI>(root);
        Set(gallery, "_levelButtonPrefab", preview);
        Panel(gallery, "_panel", false, "_gridContainer", "_title", "_closeButton");
        Set(View<BlockSelectorView>(root, false), "_blockButtonPrefab", EnginePlayer.Prefab("BlockButton").AddComponent<BlockButton>());
        foreach (var type in new[]
                 {
                     typeof(GameManager), typeof(TileImageProvider), typeof(GameUIManager), typeof(PopupManager), typeof(Panner),
                     typeof(PinchZoom), typeof(TutorialView), typeof(LoadingScreenView), typeof(PhotoshootHelper),
                 })
            View(type, root);
        // Pan moves the world map's tile container and pinch scales the scene's canvas; on the tile,
        // pinch scales the blocks' container.
        var tiles = Child(tileManager.transform, "_tileContainer").transform;
        Set(tileManager, "_tileContainer", tiles);
        Set(root.gameObject.GetComponentsInChildren<Panner>()[0], "_target", tiles);
        root.gameObject.GetComponentsInChildren<PinchZoom>()[0].canvas = root.GetComponent<Canvas>();
        var blocks = (RectTransform)Child(blockManager.transform, "_blocksContainer", false).transform;
        Set(blockManager, "_blocksContainer", blocks);
        var mainUI = View<MainUI>(root);
        Set(mainUI, "_tutorialBlocker", View<TutorialBlocker>(mainUI.transform, false));
        // The top panel's coins and energy sit in the containers it shows and hides.
        var top = View<TopPanelView>(root);
        var coins = View<CoinsView>(Panel(top, "_coinsViewContainer", true).transform);
        var energy = Panel(top, "_energyViewContainer", true);
        energy.AddComponent<CanvasGroup>();
        View<BlockBoxView>(energy.transform);
        Panel(coins, "_timerState", true, "_collectTimerText");
        Panel(coins, "_collectState", false, "_collectButton", "_readyToCollectCoinsAmount");
        var progress = View<TileProgressView>(root, false);
        var stars = Child(progress.transform, "_starComponent").AddComponent<StarComponent>();
        Set(progress, "_starComponent", stars);
        Array<StarView>(stars, "_starView", 3);
        foreach (var type in new[]
                 {
                     typeof(WorldNavigationBarView), typeof(MapsOverviewScreen), typeof(BottomPanelView),
                     typeof(TileBackButtonView), typeof(TileBuilderView), typeof(ShareTileButton), typeof(GalleryButton),
                     typeof(DebugPanel), typeof(SettingsPopup), typeof(RateGameView), typeof(CheatPopup), typeof(CollectHarvestingPopup),
                     typeof(OutOfCoinsPopup), typeof(SpentEnergyForColorTilePopup), typeof(VipMemberPopup),
                 })
            View(type, root, false);
        Set(root.gameObject.GetComponentsInChildren<RateGameView>(true)[0], "_storeUrl", StorePage);
        // The VIP offer's subscribe and trial buttons hold the VIP purchase, as the scene's purchase
        // buttons would: billing answers, and a paid purchase subscribes.
        var vip = View<VipPopup>(root, false);
        foreach (var (field, product) in new[] { ("_trialButton", "vip_trial"), ("_subscribeButton", "vip_subscription") })
        {
            var button = Child(vip.transform, field).AddComponent<Button>();
            Set(vip, field, button);
            button.onClick.AddListener(() => BillingClient.Purchase(product, paid =>
            {
                if (paid) GameManager.instance.SetSubscription(true);
            }));
        }
        // The notify-me switch's on and off looks.
        Set(View<OutOfEnergyPopup>(root, false), "_onOffSprites", new[] { Resources.Load<Sprite>("switch_on"), Resources.Load<Sprite>("switch_off") });
        var debugPanel = root.gameObject.GetComponentsInChildren<DebugPanel>(true)[0];
        var debugButtons = Panel(debugPanel, "_panel", false, "_adsButton", "_resetButton", "_coinsButton", "_energyButton",
            "_vipButton", "_expButton", "_finishLayer", "_skipTutorial", "_cheatButton");
        // The ads button's label: the text that its adapter wraps.
        var adsText = Child(debugButtons.transform, "_adsBtnText");
        adsText.AddComponent<Text>();
        Set(debugPanel, "_adsBtnText", adsText.AddComponent<TextAdapter>());
        foreach (var (type, id) in new[]
                 {
                     (typeof(CollectCoinsFromRVPopup), "CoinsFromRV"), (typeof(CollectEnergyFromRVPopup), "EnergyFromRV"),
                     (typeof(PurchaseStoreUI), "PurchaseStore"), (typeof(PurchaseStoreUI), "PurchaseVIPStore"),
                 })
        {
            var view = View(type, root, false);
            view.name = id;
            var binding = view.gameObject.AddComponent<ZenjectBinding>();
            (binding.Components, binding.Identifier) = (new[] { view }, id);
            if (id == "PurchaseVIPStore") Set(view, "_isVipStore", true);
        }
        // On the tile, the builder's scroll rect moves the blocks' container and its zoom scales it.
        var builderView = root.gameObject.GetComponentsInChildren<TileBuilderView>(true)[0];
        Set(builderView, "_tileBuilderZoom", blocks.gameObject.AddComponent<TileBuilderZoom>());
        var scroll = Child(builderView.transform, "_scrollRect").AddComponent<TileBuilderScrollRect>();
        scroll.content = blocks;
        Set(builderView, "_scrollRect", scroll);
        View<LobbySceneEntryPoint>(root);
    }

    /// <summary>A scene's root: its canvas, and its context running that installer.</summary>
    private static Transform Root<TInstaller>(string name) where TInstaller : MonoInstaller
    {
        var root = new GameObject(name, typeof(Canvas));
        root.AddComponent<SceneContext>().Installers.Add(root.AddComponent<TInstaller>());
        return root.transform;
    }

    private static T View<T>(Transform parent, bool active = true) where T : Component => (T)View(typeof(T), parent, active);

    /// <summary>A child object named after the component it holds.</summary>
    private static Component View(Type type, Transform parent, bool active = true) => Child(parent, type.Name, active).AddComponent(type);

    private static GameObject Child(Transform parent, string name, bool active = true)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent, false);
        child.SetActive(active);
        return child;
    }

    /// <summary>The view's panel holding the objects of those fields, as the scene nests them.</summary>
    private static GameObject Panel(Component view, string panel, bool active, params string[] fields)
    {
        var holder = Child(view.transform, panel, active);
        Set(view, panel, holder);
        foreach (var field in fields)
        {
            var type = Field(view, field).FieldType;
            Set(view, field, type == typeof(GameObject) ? Child(holder.transform, field) : Child(holder.transform, field).AddComponent(type));
        }
        return holder;
    }

    /// <summary>That many children with a T each, named after the array field they fill.</summary>
    private static void Array<T>(Component owner, string field, int count) where T : Component =>
        Set(owner, field, Enumerable.Range(0, count).Select(i => Child(owner.transform, field + i).AddComponent<T>()).ToArray());

    private static FieldInfo Field(object target, string field) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    /// <summary>Sets a serialized field as the scene file would.</summary>
    private static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

    /// <summary>Runs one typed command; false once the game should stop.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit":
                Application.Quit();
                return false;
            case "wait":
                Run(Number(words[1]));
                break;
            case "screen":
                output.WriteLine("scene " + SceneManager.GetActiveScene().name);
                foreach (var entry in ScreenLines()) output.WriteLine(entry);
                foreach (var source in Object.FindObjectsOfType<AudioSource>().Where(a => a.loop && a.isPlaying))
                    output.WriteLine("music " + source.clip.name + (source.mute ? " (muted)" : ""));
                break;
            case "click":
            case "drag":
            case "type":
                var target = Find(words[1]);
                if (target == null || words[0] == "type" && !target.GetComponent<InputField>())
                {
                    output.WriteLine("no active object at " + words[1]);
                    break;
                }
                // As under Unity's event system, a handler's exception is logged and play goes on.
                try
                {
                    if (words[0] == "click") Click(target);
                    // Typing: the rest of the line becomes the field's text, as if typed there.
                    else if (words[0] == "type")
                        target.GetComponent<InputField>().text = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(2);
                    else Drag(target, new Vector2(Number(words[2]), Number(words[3])));
                }
                catch (Exception e) { Debug.LogException(e); }
                Run(0.5f);
                break;
            default:
                output.WriteLine("commands: screen | click PATH | drag PATH DX DY | type PATH TEXT | wait SECONDS | quit");
                break;
        }
        return !EnginePlayer.QuitRequested;
    }

    /// <summary>Runs frames for that much game time, paced to the wall clock as a device would be,
    /// so that answers from outside (the server) arrive within the frames that wait for them.</summary>
    public static void Run(float seconds)
    {
        var start = Time.realtimeSinceStartup;
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (Time.realtimeSinceStartup < start + seconds - 1e-4f && !EnginePlayer.QuitRequested)
        {
            EnginePlayer.Frame();
            var ahead = Time.realtimeSinceStartup - start - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>The active objects that show something, by path: buttons, toggles, tap handlers, input fields, images and texts.</summary>
    public static IEnumerable<string> ScreenLines()
    {
        foreach (var (path, obj) in ActiveObjects())
        {
            var parts = new List<string>();
            if (obj.GetComponent<Button>() is Button button && button) parts.Add(button.interactable ? "[button]" : "[button off]");
            if (obj.GetComponent<Toggle>() is Toggle toggle && toggle) parts.Add(toggle.isOn ? "[toggle on]" : "[toggle off]");
            if (obj.GetComponent<IPointerClickHandler>() != null) parts.Add("[clickable]");
            if (obj.GetComponent<InputField>() is InputField input && input) parts.Add(input.text == "" ? "[input]" : "[input \"" + input.text + "\"]");
            if (obj.GetComponent<RawImage>() is RawImage raw && raw && raw.texture != null) parts.Add("[image]");
            // A sprite by name, and tinted (not coloured in) when drawn darker than white.
            if (obj.GetComponent<Image>() is Image image && image && image.sprite != null)
                parts.Add("[image " + image.sprite.name + (image.color.r < 1 ? " tinted]" : "]"));
            if (obj.GetComponent<TMPro.TMP_Text>() is TMPro.TMP_Text tmp && tmp && !string.IsNullOrEmpty(tmp.text)) parts.Add("\"" + tmp.text + "\"");
            if (obj.GetComponent<Text>() is Text text && text && !string.IsNullOrEmpty(text.text)) parts.Add("\"" + text.text + "\"");
            if (parts.Count > 0) yield return path + " " + string.Join(" ", parts);
        }
    }

    private static IEnumerable<(string, GameObject)> ActiveObjects()
    {
        for (var i = 0; i < SceneManager.sceneCount; i++)
            foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                foreach (var entry in Walk(root, root.name))
                    yield return entry;
    }

    /// <summary>An object and its shown children; a child sharing its name with earlier siblings gets #n.</summary>
    private static IEnumerable<(string, GameObject)> Walk(GameObject obj, string path)
    {
        if (!obj.activeInHierarchy) yield break;
        yield return (path, obj);
        var names = new Dictionary<string, int>();
        foreach (Transform child in obj.transform)
        {
            var n = names[child.name] = names.GetValueOrDefault(child.name) + 1;
            foreach (var entry in Walk(child.gameObject, path + "/" + child.name + (n > 1 ? "#" + n : "")))
                yield return entry;
        }
    }

    public static GameObject Find(string path) => ActiveObjects().Where(e => e.Item1 == path).Select(e => e.Item2).FirstOrDefault();

    public static void Click(GameObject target)
    {
        var data = new PointerEventData(EventSystem.current);
        // A tap: the finger comes down on the object (entering it pressed), then lifts as a click.
        Input.SetTouches(new Touch());
        foreach (var handler in target.GetComponents<IPointerEnterHandler>()) handler.OnPointerEnter(data);
        Input.SetTouches();
        if (target.GetComponent<Button>() is Button button && button && button.interactable) button.onClick.Invoke();
        if (target.GetComponent<Toggle>() is Toggle toggle && toggle && toggle.interactable) toggle.isOn = !toggle.isOn;
        foreach (var handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
    }

    public static void Drag(GameObject target, Vector2 delta)
    {
        var data = new PointerEventData(EventSystem.current) { position = Vector2.zero, delta = delta };
        foreach (var handler in target.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(data);
        data.position = delta;
        foreach (var handler in target.GetComponents<IDragHandler>()) handler.OnDrag(data);
        foreach (var handler in target.GetComponents<IEndDragHandler>()) handler.OnEndDrag(data);
    }

    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Execute(line, Console.Out)) break;
    }
}
