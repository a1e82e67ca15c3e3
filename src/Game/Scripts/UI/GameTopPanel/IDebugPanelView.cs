/*
 * Debug panel view raising one event per debug button, covering ads, reset, coins, energy, VIP,
 * experience, layer fill, tutorial skip and cheats. It also raises a proxy toggle carrying an
 * enabled flag and an IPAddress. The panel can be shown, given ads button text and set to a proxy
 * IP string.
 */
using System;
using System.Net;

using Game.BELBEREL_Engine.Scripts.Common;

namespace Game.Scripts.UI.GameTopPanel
{
	public interface IDebugPanelView : IView
	{
		event Action OnDebugButtonClicked;
		event Action OnAdsButtonClicked;
		event Action OnResetButtonClicked;
		event Action OnCoinsButtonClicked;
		event Action OnEnergyButtonClicked;
		event Action OnVipButtonClicked;
		event Action OnExpButtonClicked;
		event Action<bool, IPAddress> OnProxyStateChanged;
		event Action OnFillLayerButtonClicked;
		event Action OnSkipTutorialCLicked;
		event Action OnCheatButtonClicked;

		string AdsButtonText { set; }

		void SetPanelActive(bool isActive);

		void SetProxyIp(string ip);
	}
}
