namespace Infra.Communication.Strategy
{
    /// <summary>
    /// Base of IExecutionStrategies; it adds no members of its own.
    /// </summary>
    public interface IBasicExecutionStrategies
    {
    }
}
