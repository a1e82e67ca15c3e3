using System;
using System.Net;
using System.Net.Http;

namespace ColorGarden.Initialization.Service
{
    /// <summary>
    /// The HTTP requests' proxy: while the proxy service is enabled, every request goes through its
    /// IP on the debugging proxy's port. It becomes the default proxy when made, so it must be made
    /// before the first request.
    /// </summary>
    public class ProxyInfoProvider : IWebProxy
    {
        private const int Port = 8888;

        private readonly IProxyService _proxyService;

        public ProxyInfoProvider(IProxyService proxyService)
        {
            _proxyService = proxyService;
            HttpClient.DefaultProxy = this;
        }

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination) => new UriBuilder(Uri.UriSchemeHttp, _proxyService.Ip, Port).Uri;

        public bool IsBypassed(Uri host) => !_proxyService.Enabled || string.IsNullOrEmpty(_proxyService.Ip);
    }
}
