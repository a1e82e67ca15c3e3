/*
 * Bottom panel view that animates its visibility, requests audio and exposes four activatable
 * buttons: VIP, store, maps and settings.
 */
using Game.BELBEREL_Engine.Scripts.Common;

using Infra.AudioManager;

namespace ColorGarden.BottomPanel
{
    public interface IBottomPanelView : IAnimatedView, IViewAudioRequester
    {
        IActivatedButton VipButton { get; }
        IActivatedButton StoreButton { get; }
        IActivatedButton MapsButton { get; }
        IActivatedButton SettingsButton { get; }
    }
}
