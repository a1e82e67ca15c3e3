using System;

namespace Core
{
    /// <summary>
    /// An error the application itself reports (a server's refusal, an unreadable answer), as opposed
    /// to a failure of the network or the runtime.
    /// </summary>
    public class AppException : Exception
    {
        public AppException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
