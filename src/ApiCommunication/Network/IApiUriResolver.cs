/*
 * Maps an RpcAddress to a URI string.
 */
using ApiCommunication.Http;

namespace ApiCommunication.Network
{
    public interface IApiUriResolver
    {
        string Resolve(RpcAddress rpcAddress);
    }
}
