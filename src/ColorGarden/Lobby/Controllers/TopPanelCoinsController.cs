/*
 * Routes clicks from the top panel's coin widget. The add-more button opens the purchase store
 * with a fixed source label, and the collect-harvest button bubbles a CollectHarvestEvent for a
 * parent controller to handle. There is no start work; everything happens in the event handlers.
 */
using ColorGarden.Lobby.Event;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.Lobby.Controllers
{
    public class TopPanelCoinsController : ControllerBase
    {
        /// <summary>
        /// Passed as the store controller's start argument and sent with its open and close
        /// analytics events.
        /// </summary>
        private const string StoreFrom = "TopPanel/AddMoreCoinsButtonClicked";
        private readonly ICoinsView _coinsView;
        
        public TopPanelCoinsController(ICoinsView coinsView, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _coinsView = coinsView;
        }

        protected override void OnStart()
        {
        }

        protected override void AddEventHandlers()
        {
            _coinsView.AddMoreCoinsClicked += CoinsViewOnAddMoreCoinsClicked;
            _coinsView.CollectHarvestedCoinsClicked += CoinsViewOnCollectHarvestedCoinsClicked;
        }
        
        protected override void RemoveEventHandlers()
        {
            _coinsView.AddMoreCoinsClicked -= CoinsViewOnAddMoreCoinsClicked;
            _coinsView.CollectHarvestedCoinsClicked -= CoinsViewOnCollectHarvestedCoinsClicked;
        }

        private void CoinsViewOnAddMoreCoinsClicked()
        {
            // The returned task is discarded, so repeated clicks each open another store
            // controller without waiting for the first to close.
            this.CreateAndAddController<PaymentPageController, ControllerResultBase>(StoreFrom);
        }

        private void CoinsViewOnCollectHarvestedCoinsClicked()
        {
            // This controller does not collect anything itself; the bubbled event leaves that to
            // whichever controller above handles it.
            DispatchBubblingEvent(new CollectHarvestEvent());
        }
    }
}
