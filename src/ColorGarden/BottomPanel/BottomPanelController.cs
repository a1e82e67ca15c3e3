/*
 * Runs the lobby's bottom navigation panel: on start it shows the view and hands it the shared
 * view audio manager, and on stop it hides the view in the reverse order. While handlers are
 * attached, the settings, store and VIP buttons each create and add a child controller, and the
 * maps button raises a bubbling event for an ancestor to handle.
 */
using ColorGarden.Lobby.Controllers;
using Infra.Controllers.Core;
using Infra.AudioManager;
using ColorGarden.Lobby.Event;

namespace ColorGarden.BottomPanel
{
    public class BottomPanelController : ControllerBase
    {
        private readonly IBottomPanelView _bottomPanelView;
        private readonly IViewAudioManager _viewAudioManager;

        public BottomPanelController(IBottomPanelView bottomPanelView, ControllerFactory controllerFactory, IViewAudioManager viewAudioManager) : base(
            controllerFactory)
        {
            _bottomPanelView = bottomPanelView;
            _viewAudioManager = viewAudioManager;
        }

        protected override void OnStart()
        {
            // Plain activation comes before the animated show, and OnStop undoes them in mirrored
            // order, with the animated hide first.
            _bottomPanelView.SetActive(true);
            _bottomPanelView.SetActiveAnimated(true);

             _bottomPanelView.ViewAudioManager = _viewAudioManager;
        }

        protected override void OnStop()
        {
            _bottomPanelView.SetActiveAnimated(false);
            _bottomPanelView.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _bottomPanelView.SettingsButton.Clicked += SettingsButtonOnClicked;
            _bottomPanelView.StoreButton.Clicked += StoreButtonOnClicked;
            _bottomPanelView.VipButton.Clicked += VipButtonOnClicked;
            _bottomPanelView.MapsButton.Clicked += MapsButtonOnClicked;
        }


        protected override void RemoveEventHandlers()
        {
            // These must stay matched with the four subscriptions in AddEventHandlers, or a button
            // left subscribed would still run its handler after this controller stops.
            _bottomPanelView.SettingsButton.Clicked -= SettingsButtonOnClicked;
            _bottomPanelView.StoreButton.Clicked -= StoreButtonOnClicked;
            _bottomPanelView.VipButton.Clicked -= VipButtonOnClicked;
            _bottomPanelView.MapsButton.Clicked -= MapsButtonOnClicked;
        }

        private async void SettingsButtonOnClicked()
        {
            await this.CreateAndAddController<SettingsPopupController>();
        }

        private async void StoreButtonOnClicked()
        {
            // The string names the panel and button the store was opened from and is passed along
            // to the payment page controller.
            await this.CreateAndAddController<PaymentPageController>("BottomPanel/StoreButton");
        }
        
        private void MapsButtonOnClicked()
        {
            // No child controller is created here; handling is left to whichever ancestor reacts
            // to ShowMapsOverviewEvent.
            DispatchBubblingEvent(new ShowMapsOverviewEvent());
        }
        
        private async void VipButtonOnClicked()
        {
            await this.CreateAndAddController<VipPopupController>("BottomPanel/VipButton");
        }
        
    }
}
