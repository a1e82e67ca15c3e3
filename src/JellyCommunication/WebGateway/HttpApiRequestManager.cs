/*
 * Three MakeRawRequest overloads differ only in how they decide which nonzero server error codes
 * still count as success, and all of them funnel into Send. Send builds the URL, query and body,
 * sends through one shared HttpClient, then runs a chain of checks: transport failure, non-success
 * status, unreadable JSON, an error status with no error code, and a disallowed error code. Each
 * early return wraps the HTTP response and an exception in the ApiResponse. Only a response that
 * passes every check comes back without an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using ApiCommunication.API.Infra;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using ColorGarden.Communication;
using Core;
using Core.Http;
using Newtonsoft.Json;
using HttpMethod = Core.Http.HttpMethod;

namespace JellyCommunication.WebGateway
{
    /// <summary>
    /// Sends RPCs over HTTP to CommunicationSettings.ServerUrl + "/communicator/method". The address's
    /// static parameters always go in the query; the request object goes in the query (its entries as
    /// parameters) or in the body (as createQuery writes it, else form-encoded) as RequestPlacement
    /// says. Never throws: a failure is carried in the returned ApiResponse.
    /// </summary>
    public class HttpApiRequestManager : IApiRequestManager
    {
        /// <summary>
        /// This is the default media type when a caller gives none, and it matches what FormEncode
        /// writes for a body.
        /// </summary>
        private const string FormMediaType = "application/x-www-form-urlencoded";
        /// <summary>
        /// One client serves every instance and call. A request that takes longer than 15 seconds
        /// is cancelled, and Send turns that into a failed ApiResponse.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private readonly CommunicationSettings _settings;

        public HttpApiRequestManager(CommunicationSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// ignoredErrorCodes lists the server error codes that still count as success, and an empty
        /// array accepts none. No createQuery is passed, so a Body placement is form-encoded.
        /// </summary>
        public Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, object request,
            params long[] ignoredErrorCodes) where T : class
        {
            return Send<T>(rpcAddress, request, null, FormMediaType,
                code => ignoredErrorCodes.Contains(code));
        }

        /// <summary>
        /// When ignoreAllErrorCodes is true, any nonzero server error code is accepted as a result.
        /// </summary>
        public Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, object request,
            bool ignoreAllErrorCodes = false, Func<object, string> createQuery = null,
            string mediaType = FormMediaType) where T : class
        {
            return Send<T>(rpcAddress, request, createQuery, mediaType, _ => ignoreAllErrorCodes);
        }

        /// <summary>
        /// Only the listed codes are accepted, and a null array accepts none.
        /// </summary>
        public Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, object request,
            Func<object, string> createQuery = null, string mediaType = FormMediaType,
            long[] allowedErrorCodes = null) where T : class
        {
            return Send<T>(rpcAddress, request, createQuery, mediaType,
                code => allowedErrorCodes != null && allowedErrorCodes.Contains(code));
        }

        private async Task<ApiResponse<T>> Send<T>(RpcAddress rpcAddress, object request,
            Func<object, string> createQuery, string mediaType, Func<long, bool> isErrorCodeAllowed) where T : class
        {
            // Static parameters come first. With Query placement the request's entries follow
            // them: for example, static {v=2} and request {id=7} give v=2&id=7.
            var queryParams = rpcAddress.StaticParams.Select(p => (p.Key, (object)p.Value));
            string body = null;
            if (rpcAddress.Placement == RequestPlacement.Query)
            {
                queryParams = queryParams.Concat(Entries(request));
            }
            else if (rpcAddress.Placement == RequestPlacement.Body)
            {
                // When createQuery is given, it writes the whole body, and mediaType has to
                // describe what it writes.
                body = createQuery != null ? createQuery(request) : FormEncode(Entries(request));
            }

            var httpRequest = new HttpRequest(rpcAddress.HttpMethod,
                $"{_settings.ServerUrl.TrimEnd('/')}/{rpcAddress.Communicator.Name}/{rpcAddress.RpcMethod}",
                FormEncode(queryParams), rpcAddress.Placement, body, mediaType, rpcAddress.ExpectNonSuccessStatusCode);

            HttpResponse<string> httpResponse;
            try
            {
                // Only Post maps to POST, and every other method is sent as GET.
                using var message = new HttpRequestMessage(
                    httpRequest.Method == HttpMethod.Post ? System.Net.Http.HttpMethod.Post : System.Net.Http.HttpMethod.Get,
                    httpRequest.FullUrl);
                if (httpRequest.Body != null)
                {
                    // Without a body no Content is set, so the request carries no Content-Type.
                    message.Content = new StringContent(httpRequest.Body, Encoding.UTF8, httpRequest.MediaType);
                }

                // SendAsync does not throw on an error status, so the body is read for every
                // status code and the status is checked below.
                using var answer = await Client.SendAsync(message);
                httpResponse = new HttpResponse<string>(httpRequest, null, (long)answer.StatusCode,
                    await answer.Content.ReadAsStringAsync());
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                // Status 0 and a null body mark a transport failure, such as no connection or the
                // 15-second timeout surfacing as TaskCanceledException.
                httpResponse = new HttpResponse<string>(httpRequest, e, 0L, null);
                return new ApiResponse<T>(rpcAddress, httpResponse, e);
            }

            var communicator = rpcAddress.Communicator;
            // Processing continues past a non-success status only when the address expects one and
            // the communicator can read error bodies. Otherwise the call fails here without
            // reading the body.
            if (!httpResponse.IsSuccessStatusCode &&
                !(rpcAddress.ExpectNonSuccessStatusCode && communicator.SupportsErrorResponse))
            {
                return new ApiResponse<T>(rpcAddress, httpResponse,
                    new AppException($"{rpcAddress} answered with status {httpResponse.StatusCode}"));
            }

            UniformResponse<T> response;
            try
            {
                // The communicator chooses the type to read the body as by calling this function.
                Func<Type, object> read = type => JsonConvert.DeserializeObject(httpResponse.Body, type);
                response = httpResponse.IsSuccessStatusCode
                    ? communicator.ProcessResponse<T>(read)
                    : communicator.ProcessErrorResponse<T>(read);
            }
            catch (JsonException e)
            {
                return new ApiResponse<T>(rpcAddress, httpResponse,
                    new InvalidResponseException($"{rpcAddress} answered with an unreadable body", e));
            }

            // An error status whose body yields error code 0 is treated as invalid, so a failed
            // call cannot pass as a success. A null result from the communicator is invalid as
            // well.
            if (response == null || (response.ErrorCode == 0 && !httpResponse.IsSuccessStatusCode))
            {
                return new ApiResponse<T>(rpcAddress, httpResponse,
                    new InvalidResponseException($"{rpcAddress} answered with status {httpResponse.StatusCode} " +
                                                 "and no error", null));
            }

            // Error code 0 means success. A nonzero code that the overload's predicate accepts is
            // returned like a success, with the error code left in the response for the caller.
            if (response.ErrorCode != 0 && !isErrorCodeAllowed(response.ErrorCode))
            {
                // This return keeps the parsed response beside the exception, so the caller can
                // still read its error code and message.
                return new ApiResponse<T>(rpcAddress, httpResponse, response,
                    new AppException($"{rpcAddress} failed with error {response.ErrorCode}: {response.ErrorMessage}"));
            }

            return new ApiResponse<T>(rpcAddress, httpResponse, response);
        }

        /// <summary>
        /// A dictionary's entries, or an object's public fields and properties.
        /// </summary>
        private static IEnumerable<(string, object)> Entries(object request)
        {
            // Dictionaries are checked first, so their entries become parameters instead of their
            // own public properties such as Count.
            if (request is IDictionary dictionary)
            {
                // Keys become strings through ToString.
                return dictionary.Keys.Cast<object>().Select(key => (key.ToString(), dictionary[key]));
            }

            if (request == null)
            {
                return Enumerable.Empty<(string, object)>();
            }

            var type = request.GetType();
            // Public instance fields come first, then public properties, each in the order
            // reflection returns them. An anonymous object such as new { id = 7 } exposes
            // properties only, giving the single entry (id, 7).
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => (f.Name, f.GetValue(request)))
                .Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Select(p => (p.Name, p.GetValue(request))));
        }

        private static string FormEncode(IEnumerable<(string Key, object Value)> entries)
        {
            // Null values are dropped rather than sent empty. Other values are formatted with the
            // invariant culture, so 1.5 stays "1.5" in any locale, and keys and values are
            // percent-escaped. For example, ("a b", 1.5) and ("c", null) give "a%20b=1.5".
            return string.Join("&", entries.Where(e => e.Value != null).Select(e =>
                Uri.EscapeDataString(e.Key) + "=" +
                Uri.EscapeDataString(Convert.ToString(e.Value, CultureInfo.InvariantCulture))));
        }
    }
}
