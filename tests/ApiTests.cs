using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ApiCommunication.API.Infra;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Network;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden;
using ColorGarden.Authentication.Api;
using ColorGarden.Communication;
using ColorGarden.Communication.Authentication.Login;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Initialization.Service.Analyticks.Settings;
using ColorGarden.Installers;
using ColorGarden.Player;
using Core;
using Core.Http;
using Core.HyperEngine.Scripts.Engine;
using Game.Scripts.Model;
using Infra.Core;
using JellyCommunication.WebGateway;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The game server's stand-in, run as its own process on a free port; keeps what it prints.
/// </summary>
internal sealed class ServerStandIn : IDisposable
{
    private readonly Process _process;
    /// <summary>
    /// Filled by the output callbacks on other threads and read by the test thread, so every access
    /// locks it.
    /// </summary>
    private readonly List<string> _lines = new List<string>();

    public ServerStandIn(int port, double? sessionSeconds = null)
    {
        Url = $"http://127.0.0.1:{port}";
        // The arguments are the dll path, the port and the session length. A null sessionSeconds
        // formats as an empty string, so port 5000 with 1 gives "… 5000 1", and without a length
        // only the port follows.
        _process = Process.Start(new ProcessStartInfo("dotnet",
            $"\"{Path.Combine(AppContext.BaseDirectory, "GameServer.dll")}\" {port} {sessionSeconds}")
            { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false });
        // Its output goes to this test only, never to the test host's own streams, and it ends with
        // the host: a server left running would keep the test run from ending.
        _process.OutputDataReceived += (_, e) => { lock (_lines) if (e.Data != null) _lines.Add(e.Data); };
        _process.ErrorDataReceived += (_, e) => { lock (_lines) if (e.Data != null) _lines.Add(e.Data); };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
        AppDomain.CurrentDomain.ProcessExit += (_, _) => Dispose();
        try
        {
            // Blocks for up to about 10 s. If the server never reports listening, it is killed
            // before the timeout propagates.
            WaitFor("GameServer listening");
        }
        catch
        {
            Dispose();
            throw;
        }
    }

    public string Url { get; }

    public static int FreePort()
    {
        // Port 0 lets the system pick a free port. The listener is stopped at once so the server
        // or a test listener can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public int Count(string text)
    {
        // Counts lines that contain the text, not occurrences; a line holding it twice counts
        // once.
        lock (_lines) return _lines.Count(l => l.Contains(text));
    }

    /// <summary>The analytics events of that name it printed, each with its fields.</summary>
    public string[] Events(string name)
    {
        // All lines are joined and split at each "analytics event " marker, keeping the pieces
        // that begin with the name and a space. A piece runs to the next marker, so it may span
        // several lines.
        lock (_lines) return string.Join("\n", _lines).Split("analytics event ").Where(e => e.StartsWith(name + " ")).ToArray();
    }

    /// <summary>
    /// All it printed, once that many lines holding text are among it (10 s at most).
    /// </summary>
    public string WaitFor(string text, Action eachWait = null, int times = 1)
    {
        // 1000 checks 10 ms apart give the 10 s. eachWait, for example EnginePlayer.Frame, runs
        // between checks so the client can progress while waiting.
        for (var i = 0; i < 1000; i++)
        {
            lock (_lines)
                if (_lines.Count(l => l.Contains(text)) >= times) return string.Join("\n", _lines);
            eachWait?.Invoke();
            Thread.Sleep(10);
        }
        throw new TimeoutException($"The server never printed '{text}'");
    }

    /// <summary>
    /// Seeds a player for the program's next start: that data with map_1 (Meadow) unlocked, then what
    /// setup adds, past the terms.
    /// </summary>
    public static PlayerProgressData Seed(PlayerProgressData data, Action<PlayerProgressData> setup = null)
    {
        EnginePlayer.Reset();
        // setup runs after map_1 is added, so it can change or extend that world before the data
        // is stored.
        data.WorldsPersistence.AddWorld(new WorldState { MapId = "map_1", MapName = "Meadow", IsMapUnlocked = true });
        setup?.Invoke(data);
        PlayerProgression.SetPlayerProgressData(data);
        new PlayerPrefsLocalStorage().SetData(AppConstants.TermsAgreement, true);
        return data;
    }

    /// <summary>Starts the program against this server; returns what the commands and a last `screen` print.</summary>
    public string Play(params string[] commands)
    {
        // Engine, project context and player data are cleared before Boot, so nothing from an
        // earlier Play or Seed object in memory carries over. The settings assets are pointed at
        // this server first.
        EnginePlayer.Reset();
        Zenject.ProjectContext.Reset();
        PlayerProgression.SetPlayerProgressData(null);
        ((CommunicationSettings)EnginePlayer.LoadAsset(typeof(CommunicationSettings))).ServerUrl = Url;
        ((AnalyticsSettings)EnginePlayer.LoadAsset(typeof(AnalyticsSettings))).EndpointUrl = Url + "/analytics";
        GamePlayer.Boot();
        // A "wait 1" always runs ahead of the given commands.
        return Then(commands.Prepend("wait 1").ToArray());
    }

    /// <summary>What the action prints to the console.</summary>
    public static string Printed(Action action)
    {
        var console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        // The console is restored in finally, so it is restored even when the action throws.
        try { action(); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    public static string Then(params string[] commands)
    {
        var output = new StringWriter();
        // "screen" is appended, so the returned text always ends with the screen as it stands
        // after the last command.
        foreach (var command in commands.Append("screen"))
            GamePlayer.Execute(command, output);
        return output.ToString();
    }

    public void Dispose()
    {
        // Kill throws InvalidOperationException once the process has ended. Ignoring it lets
        // Dispose run twice, from using and from ProcessExit.
        try { _process.Kill(); } catch (InvalidOperationException) { }
    }
}

[Collection("Engine")]
public class ApiTests
{
    public ApiTests()
    {
        // A new temporary folder per test instance keeps one test's stored data from reaching
        // another.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH",
            Directory.CreateTempSubdirectory("api-tests").FullName);
        EnginePlayer.Reset();
    }

    /// <summary>
    /// The client as the start binds it: request manager, conveyor with its steps, and
    /// AuthServiceInstaller's services.
    /// </summary>
    private sealed class Client
    {
        public readonly Zenject.DiContainer Container = new Zenject.DiContainer();

        public Client(string serverUrl)
        {
            var settings = ScriptableObject.CreateInstance<CommunicationSettings>();
            settings.ServerUrl = serverUrl;
            Container.BindInstance(settings);
            Container.Bind<ILocalStorage>().To<PlayerPrefsLocalStorage>().AsSingle();
            Container.Bind<IApiRequestManager>().To<HttpApiRequestManager>().AsSingle();
            Container.Bind<IRequestConveyor>().To<RequestConveyor>().AsSingle();
            // Two bindings of one contract: resolving the list below gathers both in the order
            // added, SessionRestoreStep then RetryRequestStep.
            Container.Bind<IRequestConveyorStep>().To<SessionRestoreStep>().AsSingle();
            Container.Bind<IRequestConveyorStep>().To<RetryRequestStep>().AsSingle();
            Container.Bind<IUserDataService>().To<UserDataService>().AsSingle();
            // Instantiates AuthServiceInstaller through the container and runs its bindings into
            // it.
            AuthServiceInstaller.Install(Container);
            ((RequestConveyor)Container.Resolve<IRequestConveyor>()).Steps =
                Container.Resolve<List<IRequestConveyorStep>>();
        }

        public GameSession Session => Container.Resolve<GameSession>();
        public IUserDataService UserData => Container.Resolve<IUserDataService>();

        public void Start()
        {
            // Each service's Initialize is pumped to its end before the next one starts, in
            // binding order.
            foreach (var service in Container.Resolve<List<IService>>())
                Pump(service.Initialize(CancellationToken.None));
        }
    }

    /// <summary>
    /// Runs frames, as the game's main thread does, until the task is done (15 s at most).
    /// </summary>
    private static T Pump<T>(Task<T> task)
    {
        Pump((Task)task);
        return task.Result;
    }

    private static void Pump(Task task)
    {
        // Up to 3000 frames with 5 ms sleeps make the 15 s, plus frame time.
        for (var i = 0; i < 3000 && !task.IsCompleted; i++)
        {
            EnginePlayer.Frame();
            Thread.Sleep(5);
        }
        Assert.True(task.IsCompleted, "The task did not finish");
        // GetResult rethrows the task's own exception rather than an AggregateException, which is
        // what lets Assert.Throws<AppException> see it.
        task.GetAwaiter().GetResult();
    }

    [Fact]
    public void NewInstallRegistersAndLogsIn_SecondStartLogsInWithTheKeptToken()
    {
        using var server = new ServerStandIn(ServerStandIn.FreePort());

        var first = new Client(server.Url);
        first.Start();
        var second = new Client(server.Url);
        // The second Client is built in the same process after the first has finished, so it finds
        // what the first stored. That is why there is one registration but two logins, each with
        // its own session token.
        second.Start();

        Assert.NotNull(first.Session.UserSession.SessionToken);
        Assert.Equal(first.Session.UserSession.UserId, second.Session.SessionToken.UserId);
        Assert.NotEqual(first.Session.UserSession.SessionToken, second.Session.UserSession.SessionToken);
        Assert.Equal(1, server.Count("registered user"));
        Assert.Equal(2, server.Count("logged in"));
    }

    [Fact]
    public void UserDataSetThenRead_EqualsWhatWasSent()
    {
        using var server = new ServerStandIn(ServerStandIn.FreePort());
        var client = new Client(server.Url);
        client.Start();
        var sent = new PlayerProgressData { CachedId = 7, StarsCollected = 12 };

        Pump(client.UserData.SaveUserData(sent, CancellationToken.None));
        var read = Pump(client.UserData.GetUserData(CancellationToken.None));

        // Compares the serialized forms, so every serialized field must round-trip unchanged.
        Assert.Equal(JsonConvert.SerializeObject(sent), JsonConvert.SerializeObject(read.userData));
    }

    [Fact]
    public void AnExpiredSession_IsRefreshed_AndTheSaveMadeAgain()
    {
        using var server = new ServerStandIn(ServerStandIn.FreePort(), sessionSeconds: 1);
        var client = new Client(server.Url);
        client.Start();
        var session = client.Session.UserSession;
        // Sleeping 1.5 s outlasts the 1 s session, so the save meets an expired session. It must
        // be refreshed once and the save then made once.
        Thread.Sleep(1500);

        Pump(client.UserData.SaveUserData(new PlayerProgressData { CachedId = 3 }, CancellationToken.None));

        Assert.Equal(1, server.Count("session refreshed"));
        Assert.Equal(1, server.Count("data saved, CachedId 3"));
        Assert.NotEqual(session.RefreshToken, client.Session.UserSession.RefreshToken);
    }

    [Fact]
    public void FailingFirstAttempt_IsRetried()
    {
        var port = ServerStandIn.FreePort();
        var client = new Client($"http://127.0.0.1:{port}");

        // The first attempt finds no server; the server is up before the retries run out.
        var registration = client.Container.Resolve<IAuthenticationApi>().StandaloneRegister();
        // The registration's first attempt has met a closed port by now; the server starts before
        // the retries run out.
        Thread.Sleep(300);
        using var server = new ServerStandIn(port);

        Assert.NotNull(Pump(registration).loginToken);
        Assert.Equal(1, server.Count("registered user"));
    }

    /// <summary>A step that fails as a server's refusal would.</summary>
    private sealed class RefusingStep : IRequestConveyorStep
    {
        /// <summary>
        /// Throws as soon as Process is called, not from a returned task.
        /// </summary>
        public Task<ApiResponse<T>> Process<T>(Func<Task<ApiResponse<T>>> func, RequestExecutionParams reqParams) =>
            throw new AppException("refused by the server");
    }

    [Fact]
    public void AnAppExceptionInTheChain_ReachesTheCallerAsItIs()
    {
        // The chain holds only the refusing step, so any exception the caller sees comes from it.
        var conveyor = new RequestConveyor(null) { Steps = new IRequestConveyorStep[] { new RefusingStep() } };
        var address = new RpcAddress(null, "get-user-data", RequestPlacement.Query, HttpMethod.Get);

        var made = Assert.Throws<AppException>(() => Pump(conveyor.MakeRequest<object>(address, () => null, new RequestExecutionParams(false))));
        // MakeRequestSafe lets the AppException through too, with its message unchanged.
        var safe = Assert.Throws<AppException>(() => Pump(conveyor.MakeRequestSafe<object>(address, () => null, new RequestExecutionParams(false))));

        Assert.Equal("refused by the server", made.Message);
        Assert.Equal("refused by the server", safe.Message);
    }

    [Fact]
    public void NoServer_GetUserDataGivesNull()
    {
        var client = new Client($"http://127.0.0.1:{ServerStandIn.FreePort()}");

        // Nothing listens on the port, and GetUserData ends with null rather than an exception.
        Assert.Null(Pump(client.UserData.GetUserData(CancellationToken.None)));
    }

    [Fact]
    public void SessionStart_ReachesTheCollectorWithItsTileInventoryAndCommonFields()
    {
        using var server = new ServerStandIn(ServerStandIn.FreePort());
        var client = new Client(server.Url);
        client.Start();
        var settings = ScriptableObject.CreateInstance<AnalyticsSettings>();
        settings.EndpointUrl = server.Url + "/analytics";
        settings.Timeout = 5;
        settings.GameId = "test-game";
        var userModel = new UserModel();
        userModel.SetUserData(new PlayerProgressData { StarsCollected = 5 });
        var analytics = new AnalyticsService(settings, userModel, client.Session,
            client.Container.Resolve<IAdvertisingIdProviderService>());
        var inventory = new TileInventoryContainer();
        // Printed by the server as {"Stars":{"map1":[3,1]}, which the first assertion matches.
        inventory.StarsProperty["map1"] = new List<int> { 3, 1 };

        analytics.SendSessionStartEvent(inventory);
        // Frames run between checks, so the client sends while the test waits.
        var printed = server.WaitFor("TileInventory:", EnginePlayer.Frame);

        Assert.Contains("TileInventory: {\"Stars\":{\"map1\":[3,1]}", printed);
        Assert.Contains("GameID: \"test-game\"", printed);
        Assert.Contains($"JellyID: \"{client.Session.UserSession.UserId}\"", printed);
        Assert.Contains("StarBalance: 5", printed);
    }
}
