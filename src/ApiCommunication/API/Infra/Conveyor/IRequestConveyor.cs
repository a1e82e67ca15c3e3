/*
 * Declares the entry points for sending a request to an RpcAddress: one that returns just the
 * data, two that return a uniform response and take allowed error codes, and one that returns the
 * raw API response. Each takes a factory for the request DTO rather than the DTO itself.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.Network;
using Core;

namespace ApiCommunication.API.Infra.Conveyor
{
    public interface IRequestConveyor
    {
        Task<T> MakeRequest<T>(RpcAddress rpcAddress, Func<object> requestDtoFactory,
            RequestExecutionParams reqParams, Func<object, string> createQuery = null,
            string mediaType = "application/x-www-form-urlencoded")
            where T : class;

        Task<UniformResponse<T>> MakeRequestSafe<T>(RpcAddress rpcAddress, Func<object> requestDtoFactory,
            RequestExecutionParams reqParams, params long[] allowedErrorCodes) where T : class;

        Task<UniformResponse<T>> MakeRequestSafe<T>(RpcAddress rpcAddress, Func<object> requestDtoFactory,
            RequestExecutionParams reqParams, Func<object, string> createQuery = null,
            string mediaType = "application/x-www-form-urlencoded", long[] allowedErrorCodes = null) where T : class;

        Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, Func<object> requestDtoFactory,
            RequestExecutionParams reqParams, bool ignoreErrorCodes) where T : class;
    }
}
