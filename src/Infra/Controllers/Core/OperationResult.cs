namespace Infra.Controllers.Core
{
    /// <summary>
    /// What awaiting a child controller gives: IsCompleted is false when it stopped without a
    /// result, and Result is then the default.
    /// </summary>
    public class OperationResult<T>
    {
        public bool IsCompleted { get; }
        public T Result { get; }

        public OperationResult(bool isCompleted, T result)
        {
            IsCompleted = isCompleted;
            Result = result;
        }
    }
}
