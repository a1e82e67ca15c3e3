namespace ColorGarden.Initialization.Service
{
    /// <summary>
    /// Keeps the proxy the debug panel sets; ProxyInfoProvider routes the HTTP requests through it.
    /// </summary>
    public class ProxyService : IProxyService
    {
        public bool Enabled { get; private set; }
        public string Ip { get; private set; }

        public void EnableProxy(bool enabled, string ip)
        {
            Enabled = enabled;
            Ip = ip;
        }
    }
}
