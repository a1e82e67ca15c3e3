/*
 * Applies settings to an HttpClient according to an RpcAddress.
 */
using System.Net.Http;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra
{
    public interface IHttpClientConfigurator
    {
        void Configure(HttpClient client, RpcAddress rpcAddress);
    }
}
