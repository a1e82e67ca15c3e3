/*
 * Shows the VIP member popup together with the screen fade while the controller runs, reports
 * opening and closing to analytics, and completes with a result whose Submitted flag tells whether
 * the submit or the close button ended it. The trigger given as argument is sent with the open
 * event.
 */
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Game.Popups;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class VipMemberPopupController : PopupController<IVipMemberPopup, PopupControllerResult>
    {
        private readonly IPopupManager _popupManager;
        private readonly IAnalyticsService _analyticsService;

        private string _triggeredBy;

        public VipMemberPopupController(
            IVipMemberPopup popup,
            IPopupManager popupManager,
            IAnalyticsService analyticsService,
            ControllerFactory controllerFactory) : base(popup, controllerFactory)
        {
            _popupManager = popupManager;
            _analyticsService = analyticsService;
        }
        
        protected override void SetArg(object arg)
        {
            // The as cast turns a non-string argument into null, and that null is then sent as the
            // popup's trigger.
            _triggeredBy = arg as string;
        }
        
        protected override void AddEventHandlers()
        {
            _popup.Submitted += VipMemberOnSubmitButtonClicked;
            _popup.Closed += VipMemberOnCloseButtonClicked;
        }
        
        protected override void RemoveEventHandlers()
        {
            _popup.Submitted -= VipMemberOnSubmitButtonClicked;
            _popup.Closed -= VipMemberOnCloseButtonClicked;
        }

        protected override void OnStart()
        {
            ShowFadeAndPopup(true);
        }

        protected override void OnStop()
        {
            ShowFadeAndPopup(false);
        }

        /// <summary>
        /// Popup and fade visibility always change together; the open event carries the trigger and
        /// true, while the close event carries no trigger.
        /// </summary>
        private void ShowFadeAndPopup(bool isShown)
        {
            _popup.SetActive(isShown);
            _popupManager.SetFadeActive(isShown);
            
            if (isShown)
            {
                _analyticsService.SendPopupOpenedEvent(_triggeredBy, true);
            }
            else
            {
                _analyticsService.SendPopupClosedEvent();
            }
        }
        
        private void VipMemberOnCloseButtonClicked()
        {
            // Closing completes with Submitted false, which lets the caller tell it apart from a
            // submit.
            Complete(new PopupControllerResult(this, false));
        }

        private void VipMemberOnSubmitButtonClicked()
        {
            Complete(new PopupControllerResult(this, true));
        }
    }
}
