using System.Collections.Generic;
using ApiCommunication.API.Infra.Communicators;
using Core.Http;

namespace ApiCommunication.Network
{
    /// <summary>
    /// Where an RPC goes: the communicator (the server's part that answers it), the method name, where
    /// the request's arguments travel, the HTTP method, and parameters that always go in the query.
    /// </summary>
    public class RpcAddress
    {
        public IServerCommunicator Communicator { get; }
        public string RpcMethod { get; }
        public RequestPlacement Placement { get; }
        public HttpMethod HttpMethod { get; }
        public Dictionary<string, string> StaticParams { get; }

        /// <summary>
        /// When set, a non-success status code is an answer of the server (its error body is read)
        /// rather than a failed call.
        /// </summary>
        public bool ExpectNonSuccessStatusCode { get; private set; }

        public RpcAddress(IServerCommunicator communicator, string rpcMethod, RequestPlacement placement,
            HttpMethod httpMethod, Dictionary<string, string> staticParams = null)
        {
            Communicator = communicator;
            RpcMethod = rpcMethod;
            Placement = placement;
            HttpMethod = httpMethod;
            StaticParams = staticParams ?? new Dictionary<string, string>();
        }

        public RpcAddress WithExpectNonSuccessStatusCode()
        {
            ExpectNonSuccessStatusCode = true;
            return this;
        }

        public override string ToString() => $"{Communicator?.Name}/{RpcMethod}";
    }
}
