using System;
using Core;

namespace ApiCommunication.Exceptions
{
    /// <summary>
    /// The server answered with a body that cannot be read as the expected response.
    /// </summary>
    public class InvalidResponseException : AppException
    {
        public InvalidResponseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
