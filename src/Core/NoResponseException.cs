namespace Core
{
    /// <summary>
    /// A request produced no response at all.
    /// </summary>
    public class NoResponseException : AppException
    {
        public NoResponseException(string message) : base(message)
        {
        }
    }
}
