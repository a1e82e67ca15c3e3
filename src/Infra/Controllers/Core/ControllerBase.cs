using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using XLog;

namespace Infra.Controllers.Core
{
    /// <summary>
    /// A screen or piece of game logic with a start and a stop. Controllers form a tree: children
    /// are created through the factory, stop with their parent, and exchange events with it.
    /// </summary>
    public abstract class ControllerBase
    {
        private readonly ControllerFactory _controllerFactory;
        private readonly List<ControllerBase> _children = new List<ControllerBase>();
        private readonly CancellationTokenSource _stopTokenSource = new CancellationTokenSource();
        private ControllerBase _parent;
        private bool _isRunning;

        protected readonly Logger Logger;

        /// <summary>
        /// Cancelled when the controller stops, before its children stop and before OnStop.
        /// </summary>
        protected CancellationToken StopToken => _stopTokenSource.Token;

        protected ControllerBase(ControllerFactory controllerFactory)
        {
            _controllerFactory = controllerFactory;
            Logger = LogManager.Default.GetLogger(GetType().Name);
        }

        /// <summary>
        /// Passes the argument to SetArg, adds the event handlers, then runs OnStart.
        /// </summary>
        public void Start(object arg = null)
        {
            SetArg(arg);
            _isRunning = true;
            AddEventHandlers();
            OnStart();
        }

        /// <summary>
        /// Cancels StopToken, stops the children (last started first), runs OnStop, removes the
        /// event handlers and leaves the parent. A second call does nothing.
        /// </summary>
        public void Stop()
        {
            if (!_isRunning)
            {
                return;
            }

            _isRunning = false;
            _stopTokenSource.Cancel();
            var children = _children.ToArray();
            for (var i = children.Length - 1; i >= 0; i--)
            {
                children[i].Stop();
            }

            OnStop();
            RemoveEventHandlers();
            _parent?._children.Remove(this);
            _parent = null;
            OnStopped();
        }

        protected virtual void SetArg(object arg)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void AddEventHandlers()
        {
        }

        protected virtual void RemoveEventHandlers()
        {
        }

        /// <summary>
        /// Returns true when the event is handled, which ends its dispatch.
        /// </summary>
        protected virtual bool HandleEvent(object e)
        {
            return false;
        }

        private protected virtual void OnStopped()
        {
        }

        /// <summary>
        /// Creates a child through the factory and starts it with the argument.
        /// </summary>
        protected T CreateAndStart<T>(object arg = null) where T : ControllerBase
        {
            var controller = _controllerFactory.Create<T>();
            controller._parent = this;
            _children.Add(controller);
            controller.Start(arg);
            return controller;
        }

        /// <summary>
        /// Starts a child and waits for its result. IsCompleted is false when the child stops, or
        /// is stopped with this controller, before it completes.
        /// </summary>
        protected Task<OperationResult<TResult>> CreateAndAddController<TController, TResult>(object arg = null)
            where TController : ControllerWithResultBase<TResult>
        {
            return CreateAndStart<TController>(arg).Completion;
        }

        protected Task<OperationResult<ControllerResultBase>> CreateAndAddController<TController>(object arg = null)
            where TController : ControllerWithResultBase<ControllerResultBase>
        {
            return CreateAndAddController<TController, ControllerResultBase>(arg);
        }

        protected void RemoveController(ControllerBase controller)
        {
            controller.Stop();
        }

        /// <summary>
        /// Offers the event to the parent, then to its parent, until one handles it.
        /// </summary>
        protected void DispatchBubblingEvent(object e)
        {
            for (var parent = _parent; parent != null; parent = parent._parent)
            {
                if (parent.HandleEvent(e))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Offers the event to each child in start order, and through a child that does not handle
        /// it to that child's own children, until one handles it.
        /// </summary>
        protected void DispatchDivingEvent(object e)
        {
            Dive(e);
        }

        private bool Dive(object e)
        {
            foreach (var child in _children.ToArray())
            {
                if (child.HandleEvent(e) || child.Dive(e))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
