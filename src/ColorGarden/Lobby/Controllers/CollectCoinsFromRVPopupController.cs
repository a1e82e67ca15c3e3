/*
 * Specializes the base collect-popup controller for coins: Zenject injects the popup bound under
 * "CoinsFromRV", and SetArg stores the amount as a string plus a fixed trigger label.
 */
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Views.Popups;
using Infra.Controllers.Core;
using Zenject;

namespace ColorGarden.Lobby.Controllers
{
    public class CollectCoinsFromRVPopupController : CollectItemsFromRVPopupController
    {
        public CollectCoinsFromRVPopupController(IAnalyticsService analyticsService,
            [Inject(Id = "CoinsFromRV")] ICollectItemsFromRVPopup popup, ControllerFactory controllerFactory)
            : base(analyticsService, popup, controllerFactory)
        {
        }

        protected override void SetArg(object arg)
        {
            // The argument must be a boxed float exactly; unboxing a boxed int or double throws
            // InvalidCastException.
            _amountTextArg = ((float)arg).ToString();
            _triggeredBy = "RV Claim Coins";
        }
    }
}
