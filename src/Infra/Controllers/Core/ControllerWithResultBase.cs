using System.Threading.Tasks;

namespace Infra.Controllers.Core
{
    /// <summary>
    /// A controller that ends with a result. Complete stops it at once and then resolves
    /// Completion; a stop without Complete resolves Completion as not completed.
    /// </summary>
    public abstract class ControllerWithResultBase<TResult> : ControllerBase
    {
        private readonly TaskCompletionSource<OperationResult<TResult>> _completion =
            new TaskCompletionSource<OperationResult<TResult>>();

        private OperationResult<TResult> _result = new OperationResult<TResult>(false, default);

        public Task<OperationResult<TResult>> Completion => _completion.Task;

        protected ControllerWithResultBase(ControllerFactory controllerFactory) : base(controllerFactory)
        {
        }

        protected void Complete(TResult result)
        {
            if (_completion.Task.IsCompleted)
            {
                return;
            }

            _result = new OperationResult<TResult>(true, result);
            Stop();
        }

        private protected override void OnStopped()
        {
            _completion.TrySetResult(_result);
        }
    }

    /// <summary>
    /// A controller whose result carries no data beyond the controller itself.
    /// </summary>
    public abstract class ControllerWithResultBase : ControllerWithResultBase<ControllerResultBase>
    {
        protected ControllerWithResultBase(ControllerFactory controllerFactory) : base(controllerFactory)
        {
        }
    }
}
