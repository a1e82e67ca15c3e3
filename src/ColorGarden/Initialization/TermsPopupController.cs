/*
 * Runs once per launch as a controller with a result. OnStart either completes at once, when local
 * storage already holds the agreement, or fills the popup's two links from the communication
 * settings and shows it. The popup's approval then stores the agreement, sends the acceptance
 * event with the links the popup holds and the version, and completes the controller. The approval
 * handler is hooked in AddEventHandlers and unhooked in RemoveEventHandlers.
 */
using ColorGarden.Communication;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Load.View;
using Infra.Controllers.Core;
using Infra.Core;

namespace ColorGarden.Initialization
{
    /// <summary>
    /// Shows the terms popup with the terms and privacy links until the player accepts them. The
    /// acceptance is kept in local storage, so later launches complete at once without the popup.
    /// </summary>
    public class TermsPopupController : ControllerWithResultBase
    {
        /// <summary>
        /// Sent only with the acceptance event. The stored agreement is a plain bool that does not
        /// record this number, so raising it does not show the popup again to players who already
        /// accepted.
        /// </summary>
        private const int GdprVersion = 1;

        private readonly ITermsPopup _termsPopup;
        private readonly CommunicationSettings _communicationSettings;
        private readonly ILocalStorage _localStorage;
        private readonly IAnalyticsService _analyticsService;

        public TermsPopupController(
            ITermsPopup termsPopup,
            CommunicationSettings communicationSettings,
            ILocalStorage localStorage,
            IAnalyticsService analyticsService,
            ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _termsPopup = termsPopup;
            _communicationSettings = communicationSettings;
            _localStorage = localStorage;
            _analyticsService = analyticsService;
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            _termsPopup.OnApproved += OnApproved;
        }

        protected override void RemoveEventHandlers()
        {
            _termsPopup.OnApproved -= OnApproved;
            base.RemoveEventHandlers();
        }

        protected override void OnStart()
        {
            // When the agreement is already stored, the popup is hidden and the controller
            // completes before any link is set.
            if (_localStorage.GetData<bool>(AppConstants.TermsAgreement))
            {
                _termsPopup.SetActive(false);
                Complete(new ControllerResultBase(this));
                return;
            }

            // The links are set before the popup is shown, and OnApproved reads them back from the
            // popup, so the event carries the links that were displayed.
            _termsPopup.TermOfUseLink = _communicationSettings.TermsUrl;
            _termsPopup.PrivacyPolicyLink = _communicationSettings.PrivacyPolicyUrl;
            _termsPopup.SetActive(true);
        }

        private void OnApproved()
        {
            // This is saved before the event is sent and before the controller completes, so the
            // next launch takes the early path in OnStart.
            _localStorage.SetData(AppConstants.TermsAgreement, true);
            _analyticsService.SendAcceptGDPREvent(_termsPopup.PrivacyPolicyLink, _termsPopup.TermOfUseLink, GdprVersion);
            Complete(new ControllerResultBase(this));
        }
    }
}
