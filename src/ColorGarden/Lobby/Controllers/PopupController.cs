/*
 * Generic base for popup controllers. It listens to a popup's submit and close events and
 * completes with a TResult whose flag is true for submit and false for close. The result is built
 * by reflection, so TResult needs a public constructor taking the controller and a bool; otherwise
 * creation throws at runtime.
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class PopupController<TPopup, TResult> : ControllerWithResultBase<TResult> 
        where TPopup : IPopup
        where TResult : PopupControllerResult
    {
        /// <summary>
        /// Protected so subclasses can configure and show the popup; this class itself only handles
        /// the popup's two events.
        /// </summary>
        protected readonly TPopup _popup;

        public PopupController(TPopup popup, ControllerFactory controllerFactory)
            : base(controllerFactory)
        {
            _popup = popup;
        }

        protected override void AddEventHandlers()
        {
            _popup.Submitted += PopupOnSubmitButtonClicked;
            _popup.Closed += PopupOnCloseButtonClicked;
        }
        
        protected override void RemoveEventHandlers()
        {
            _popup.Submitted -= PopupOnSubmitButtonClicked;
            _popup.Closed -= PopupOnCloseButtonClicked;
        }

        private void PopupOnSubmitButtonClicked()
        {
            Complete((TResult)System.Activator.CreateInstance(typeof(TResult), this, true));
        }

        private void PopupOnCloseButtonClicked()
        {
            Complete((TResult)System.Activator.CreateInstance(typeof(TResult), this, false));
        }
    }
}
