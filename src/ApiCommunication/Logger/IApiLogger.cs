/*
 * Logging hooks across a request: its start, the HTTP execution, processing into a uniform
 * response, and an invalid response together with its InvalidResponseException.
 */
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Core.Http;

namespace ApiCommunication.Logger
{
    public interface IApiLogger
    {
        void OnStart(RpcAddress rpcAddress, object request);

        void OnExecuted(HttpResponse<string> response);

        void OnProcessed<T>(RpcAddress rpcAddress, object request, HttpResponse<string> response,
            UniformResponse<T> apiResponse);

        void OnInvalidResponse(RpcAddress rpcAddress, object request, HttpResponse<string> response,
            InvalidResponseException ex);
    }
}
