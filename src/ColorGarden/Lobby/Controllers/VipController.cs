/*
 * Opens the VIP popup whenever any injected dispatcher raises VipPopupShown, passing the trigger
 * string on as the popup controller's argument.
 */
using System.Collections.Generic;
using Game.Scripts.Game.Popups;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class VipController : ControllerBase
    {
        private readonly IList<IVipPopupEvent> _vipPopupEventDispatchers;

        public VipController(IList<IVipPopupEvent> vipPopupEventDispatchers, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _vipPopupEventDispatchers = vipPopupEventDispatchers;
        }

        protected override void OnStart()
        {
        }

        /// <summary>
        /// Subscribes to every dispatcher in the list; with an empty list the popup is never opened
        /// from here.
        /// </summary>
        protected override void AddEventHandlers()
        {
            foreach (IVipPopupEvent vipPopupEventDispatcher in _vipPopupEventDispatchers)
            {
                vipPopupEventDispatcher.VipPopupShown += TopPanelViewOnShowVipPopup;
            }
        }

        protected override void RemoveEventHandlers()
        {
            foreach (var vipPopupEventDispatcher in _vipPopupEventDispatchers)
            {
                vipPopupEventDispatcher.VipPopupShown -= TopPanelViewOnShowVipPopup;
            }
        }

        private void TopPanelViewOnShowVipPopup(string trigger)
        {
            // The returned task is not awaited, so this handler returns before the popup
            // completes.
            this.CreateAndAddController<VipPopupController, ControllerResultBase>(trigger);
        }
    }
}
