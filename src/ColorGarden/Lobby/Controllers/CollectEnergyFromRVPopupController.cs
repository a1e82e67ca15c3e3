/*
 * Specializes the base collect-popup controller for energy: Zenject injects the popup bound under
 * "EnergyFromRV", and SetArg stores the amount as a string plus a fixed trigger label.
 */
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Views.Popups;
using Infra.Controllers.Core;
using Zenject;

namespace ColorGarden.Lobby.Controllers
{
    public class CollectEnergyFromRVPopupController : CollectItemsFromRVPopupController
    {
        public CollectEnergyFromRVPopupController(IAnalyticsService analyticsService,
            [Inject(Id = "EnergyFromRV")] ICollectItemsFromRVPopup popup, ControllerFactory controllerFactory)
            : base(analyticsService, popup, controllerFactory)
        {
        }

        protected override void SetArg(object arg)
        {
            // Unlike the coins controller, this expects a boxed int exactly; a boxed float or long
            // throws InvalidCastException.
            _amountTextArg = ((int)arg).ToString();
            _triggeredBy = "RV Claim Energy";
        }
    }
}
