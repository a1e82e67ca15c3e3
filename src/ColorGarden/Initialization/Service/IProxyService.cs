/*
 * Proxy on/off state and address, read through properties and changed together by EnableProxy.
 */
namespace ColorGarden.Initialization.Service
{
	public interface IProxyService
	{
		bool Enabled { get; }
		string Ip { get; }
		
		void EnableProxy(bool enabled, string ip);
	}

}
