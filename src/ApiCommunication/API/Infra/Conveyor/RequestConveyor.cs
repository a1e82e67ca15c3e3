/*
 * Sends requests through IApiRequestManager after wrapping the call in each configured step, so
 * every step decides how the call it wraps runs. Each public method builds the innermost call,
 * decorates it, awaits it and unwraps the result. The data and uniform-response methods let
 * exceptions escape and throw NoResponseException when the chain yields null, whereas
 * MakeRawRequest turns both cases into a returned ApiResponse. RequestExecutionParams carries
 * per-request flags to the steps.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.Network;
using Core;
using Core.Utils;

namespace ApiCommunication.API.Infra.Conveyor
{
    public class RequestConveyor : IRequestConveyor
    {
        private readonly IApiRequestManager _apiRequestManager;

        public RequestConveyor(IApiRequestManager apiRequestManager)
        {
            _apiRequestManager = apiRequestManager;
        }

        /// <summary>
        /// Enumerated again on each request; it must be set before the first one, as a null
        /// sequence makes the foreach in Decorate throw.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IRequestConveyorStep> Steps { get; set; }

        public async Task<T> MakeRequest<T>(RpcAddress rpcAddress, Func<object> requestDtoFactory,
            RequestExecutionParams reqParams, Func<object, string> createQuery = null,
            string mediaType = "application/x-www-form-urlencoded") where T : class
        {
            // Stays null when a step swallows the call, which leads to the NoResponseException
            // below; an AppException from the chain reaches the caller as it is.
            ApiResponse<T> apiResponse = null;
            try
            {
                // The DTO factory runs inside the innermost lambda, so a step that invokes its
                // wrapped call more than once gets a fresh DTO each time.
                apiResponse = await TaskUtils.Run(() => Decorate(() => _apiRequestManager.MakeRawRequest<T>(rpcAddress,
                    requestDtoFactory.Invoke(), false, createQuery, mediaType), reqParams).Invoke());
            }
            catch (AppException)
            {
                throw;
            }

            if (apiResponse != null)
            {
                return apiResponse.GetResult().Data;
            }

            throw new NoResponseException("Improper conveyor step implementation");
        }

        public async Task<UniformResponse<T>> MakeRequestSafe<T>(RpcAddress rpcAddress, Func<object> requestDtoFactory,
            RequestExecutionParams reqParams, params long[] allowedErrorCodes) where T : class
        {
            ApiResponse<T> apiResponse = null;
            try
            {
                // The caller's array is forwarded positionally, which binds to the manager's
                // ignoredErrorCodes overload, not the one taking allowedErrorCodes.
                apiResponse = await TaskUtils.Run(() => Decorate(() => _apiRequestManager.MakeRawRequest<T>(rpcAddress,
                    requestDtoFactory.Invoke(), allowedErrorCodes), reqParams).Invoke());
            }
            catch (AppException)
            {
                throw;
            }

            if (apiResponse != null)
            {
                return apiResponse.GetResult();
            }

            throw new NoResponseException("Improper conveyor step implementation");
        }

        public async Task<UniformResponse<T>> MakeRequestSafe<T>(RpcAddress rpcAddress, Func<object> requestDtoFactory,
            RequestExecutionParams reqParams, Func<object, string> createQuery = null,
            string mediaType = "application/x-www-form-urlencoded", long[] allowedErrorCodes = null) where T : class
        {
            ApiResponse<T> apiResponse = null;
            try
            {
                // Here the codes follow createQuery and mediaType, so they bind to the overload
                // whose parameter is allowedErrorCodes; null passes through as is.
                apiResponse = await TaskUtils.Run(() => Decorate(() => _apiRequestManager.MakeRawRequest<T>(rpcAddress,
                    requestDtoFactory.Invoke(), createQuery, mediaType, allowedErrorCodes), reqParams).Invoke());
            }
            catch (AppException)
            {
                throw;
            }

            if (apiResponse != null)
            {
                return apiResponse.GetResult();
            }

            throw new NoResponseException("Improper conveyor step implementation");
        }

        public async Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, Func<object> requestDtoFactory,
            RequestExecutionParams reqParams, bool ignoreErrorCodes) where T : class
        {
            ApiResponse<T> apiResponse;
            try
            {
                apiResponse =
                    await TaskUtils.Run(() => Decorate(
                        () => _apiRequestManager.MakeRawRequest<T>(rpcAddress, requestDtoFactory.Invoke(),
                            ignoreErrorCodes), reqParams).Invoke());
            }
            catch (Exception e)
            {
                // Unlike the other methods, any exception, not only AppException, is caught and
                // passed into a returned ApiResponse, so callers check the response instead of
                // catching.
                return new ApiResponse<T>(rpcAddress,
                    new Core.Http.HttpResponse<string>(
                        new Core.Http.HttpRequest(
                            rpcAddress.HttpMethod,
                            rpcAddress.RpcMethod, null, Core.Http.RequestPlacement.Static, null,
                            "application/x-www-form-urlencoded", true),
                        new NoResponseException("Improper conveyor step implementation"), 0L, null), e);
            }

            if (apiResponse != null)
            {
                return apiResponse;
            }

            // A null chain result gets the same kind of response, with NoResponseException where
            // the caught exception would go.
            return new ApiResponse<T>(rpcAddress,
                new Core.Http.HttpResponse<string>(
                    new Core.Http.HttpRequest(
                        rpcAddress.HttpMethod,
                        rpcAddress.RpcMethod, null, Core.Http.RequestPlacement.Static, null,
                        "application/x-www-form-urlencoded", true),
                    new NoResponseException("Improper conveyor step implementation"), 0L, null),
                new NoResponseException("Improper conveyor step implementation"));
        }

        /// <summary>
        /// Wraps func once per step in Steps order, so the last step is outermost: Steps [A, B]
        /// gives () =&gt; B.Process(() =&gt; A.Process(raw)), so B runs first and A sits next to
        /// the raw call. Empty Steps returns func unchanged.
        /// </summary>
        private Func<Task<ApiResponse<TResult>>> Decorate<TResult>(Func<Task<ApiResponse<TResult>>> func,
            RequestExecutionParams reqParams)
        {
            foreach (var step in Steps)
            {
                // Without this copy each lambda would capture func itself and, after reassignment,
                // call itself without end.
                var funcCopy = func;

                func = () => step.Process(funcCopy, reqParams);
            }

            return func;
        }
    }

    /// <summary>
    /// Passed by value, so a step changing IsSessionLess on its own copy leaves the values other
    /// steps see untouched; the default value has both flags false.
    /// </summary>
    public struct RequestExecutionParams
    {
        public readonly bool IsRetryAllowed;
        public bool IsSessionLess;

        public RequestExecutionParams(bool wrapWithRetry)
        {
            IsRetryAllowed = wrapWithRetry;
            IsSessionLess = false;
        }

        public RequestExecutionParams(bool wrapWithRetry, bool ignoreSessionRestore)
        {
            IsRetryAllowed = wrapWithRetry;
            IsSessionLess = ignoreSessionRestore;
        }
    }
}
