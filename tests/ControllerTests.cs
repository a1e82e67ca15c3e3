/*
 * Exercises the controller base classes without Unity. A plain DiContainer builds Node controllers
 * whose overrides write each lifecycle step and each event they see into a shared Journal. The
 * tests assert the exact journal order for start and stop, the results of awaited children, and
 * how bubbling and diving events travel through a small tree.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Infra.Controllers.Core;
using Xunit;
using Zenject;

public class ControllerTests
{
    /// <summary>
    /// One Journal is bound as an instance, so every node in a test writes into the same lists.
    /// </summary>
    public class Journal
    {
        public readonly List<string> Lines = new List<string>();
        public readonly List<Node> Nodes = new List<Node>();
    }

    /// <summary>
    /// Writes its lifecycle to the journal; its argument names the one event it handles.
    /// </summary>
    public class Node : ControllerWithResultBase<string>
    {
        private readonly Journal _journal;
        private string _handles;

        public Node(Journal journal, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _journal = journal;
            // Each node is recorded at construction, so a test can reach a child created inside
            // the base class through Nodes.Last().
            journal.Nodes.Add(this);
        }

        private void Write(string line) => _journal.Lines.Add(GetType().Name + " " + line);

        protected override void SetArg(object arg) { _handles = arg as string; Write("arg " + arg); }
        protected override void AddEventHandlers() => Write("add");
        protected override void OnStart() => Write("start");
        protected override void OnStop() => Write("stop cancelled=" + StopToken.IsCancellationRequested);
        protected override void RemoveEventHandlers() => Write("remove");

        protected override bool HandleEvent(object e)
        {
            Write("got " + e);
            // Returning true marks the event handled, which stops it from travelling further, as
            // the events test shows.
            return Equals(e, _handles);
        }

        public T Add<T>(object arg = null) where T : Node => CreateAndStart<T>(arg);
        public Task<OperationResult<string>> Await<T>() where T : Node => CreateAndAddController<T, string>();
        public void Remove(ControllerBase child) => RemoveController(child);
        public void Finish(string result) => Complete(result);
        public void Bubble(object e) => DispatchBubblingEvent(e);
        public void Dive(object e) => DispatchDivingEvent(e);
    }

    public class A : Node { public A(Journal j, ControllerFactory f) : base(j, f) { } }
    public class B : Node { public B(Journal j, ControllerFactory f) : base(j, f) { } }
    public class C : Node { public C(Journal j, ControllerFactory f) : base(j, f) { } }

    private readonly Journal _journal = new Journal();
    private readonly ControllerFactory _factory;

    public ControllerTests()
    {
        var container = new DiContainer();
        container.BindInstance(_journal);
        container.Bind<ControllerFactory>().AsSingle();
        container.Bind<A>().AsTransient();
        container.Bind<B>().AsTransient();
        container.Bind<C>().AsTransient();
        _factory = container.Resolve<ControllerFactory>();
    }

    [Fact]
    public void Lifecycle_RunsArgHandlersStartThenStopHandlersOnce()
    {
        var root = _factory.Create<A>();
        root.Start("x");
        root.Add<B>();
        root.Stop();
        root.Stop();

        // Start runs SetArg, AddEventHandlers, then OnStart. B got no argument, hence the empty "B
        // arg ". Stop stops children first, StopToken is already cancelled inside OnStop, and the
        // second Stop adds nothing.
        Assert.Equal(new[]
        {
            "A arg x", "A add", "A start", "B arg ", "B add", "B start",
            "B stop cancelled=True", "B remove", "A stop cancelled=True", "A remove"
        }, _journal.Lines);
    }

    [Fact]
    public async Task AwaitedChild_GivesItsResult_OrNoneWhenStoppedFirst()
    {
        var root = _factory.Create<A>();
        root.Start();

        var finished = root.Await<B>();
        // Finishing the child completes the awaited task with its value and removes the child.
        _journal.Nodes.Last().Finish("done");
        var result = await finished;
        Assert.True(result.IsCompleted);
        Assert.Equal("done", result.Result);
        Assert.Contains("B remove", _journal.Lines);

        var removed = root.Await<B>();
        var child = _journal.Nodes.Last();
        // Removing a child before it finishes gives an incomplete result, and its later Finish
        // changes nothing.
        root.Remove(child);
        child.Finish("late");
        Assert.False((await removed).IsCompleted);

        var orphaned = root.Await<C>();
        // Stopping the parent ends both the awaited child and the parent's own Completion without
        // a result.
        root.Stop();
        Assert.False((await orphaned).IsCompleted);
        Assert.False((await root.Completion).IsCompleted);
    }

    [Fact]
    public void Events_BubbleToParentsAndDiveToChildren_UntilHandled()
    {
        var root = _factory.Create<A>();
        root.Start("up");
        var middle = root.Add<B>("middle");
        var leaf = middle.Add<C>("down");
        var sibling = root.Add<C>();
        _journal.Lines.Clear();

        leaf.Bubble("up");
        leaf.Bubble("middle");
        root.Dive("down");
        root.Dive("none");

        // Dispatch skips the sender. Bubbling "up" from the leaf asks B, then A, which handles it.
        // Diving goes depth first: "down" reaches B, then the leaf C, which handles it, so the
        // sibling C is never asked. "none" reaches all three and no node handles it.
        Assert.Equal(new[]
        {
            "B got up", "A got up",
            "B got middle",
            "B got down", "C got down",
            "B got none", "C got none", "C got none"
        }, _journal.Lines);
    }
}
