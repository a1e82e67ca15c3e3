using System;
using System.Runtime.ExceptionServices;
using Core.Http;

namespace ApiCommunication.Network
{
    /// <summary>
    /// One RPC call's outcome: the raw HTTP response, the uniform response read from it, and the
    /// error that makes the call a failure (null when it succeeded).
    /// </summary>
    public class ApiResponse<T>
    {
        public RpcAddress RpcAddress { get; }
        public HttpResponse<string> HttpResponse { get; }
        public UniformResponse<T> Response { get; }
        public Exception Error { get; }

        public ApiResponse(RpcAddress rpcAddress, HttpResponse<string> httpResponse, Exception error)
            : this(rpcAddress, httpResponse, null, error)
        {
        }

        public ApiResponse(RpcAddress rpcAddress, HttpResponse<string> httpResponse, UniformResponse<T> response,
            Exception error = null)
        {
            RpcAddress = rpcAddress;
            HttpResponse = httpResponse;
            Response = response;
            Error = error;
        }

        /// <summary>
        /// Throws the call's error, if any; otherwise gives the uniform response.
        /// </summary>
        public UniformResponse<T> GetResult()
        {
            if (Error != null)
            {
                ExceptionDispatchInfo.Throw(Error);
            }

            return Response;
        }
    }
}
