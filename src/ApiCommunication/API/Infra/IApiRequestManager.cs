/*
 * Three overloads send a request object to an RpcAddress for a raw API response, differing in
 * error codes: a params list of ignored codes, an ignore-all flag, or an allowed-codes array; the
 * last two also take a query builder and media type.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra
{
    public interface IApiRequestManager
    {
        Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, object request,
            params long[] ignoredErrorCodes) where T : class;

        Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, object request, bool ignoreAllErrorCodes = false,
            Func<object, string> createQuery = null,
            string mediaType = "application/x-www-form-urlencoded") where T : class;

        Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, object request,
            Func<object, string> createQuery = null,
            string mediaType = "application/x-www-form-urlencoded", long[] allowedErrorCodes = null) where T : class;
    }
}
