/*
 * Opens the purchase store page when the top panel's block box reports a click on its add-more
 * button. It passes a fixed source label, which the store sends with its analytics. The store
 * controller's result is not awaited, so each click starts a new store controller.
 */
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.Lobby.Controllers
{
    public class TopPanelBlockBoxController : ControllerBase
    {
        /// <summary>
        /// Passed as the store controller's start argument, which it uses as the analytics trigger.
        /// </summary>
        private const string StoreFrom = "TopPanel/AddMoreEnergyButtonClicked";
        private readonly IBlockBoxView _blockBoxView;
        
        public TopPanelBlockBoxController(IBlockBoxView blockBoxView, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _blockBoxView = blockBoxView;
        }

        protected override void OnStart()
        {
        }

        protected override void AddEventHandlers()
        {
            _blockBoxView.AddMoreCoinsClicked += BlockBoxViewOnAddMoreCoinsClicked;
        }
        
        protected override void RemoveEventHandlers()
        {
            _blockBoxView.AddMoreCoinsClicked -= BlockBoxViewOnAddMoreCoinsClicked;
        }

        private void BlockBoxViewOnAddMoreCoinsClicked()
        {
            // The returned task is discarded, so nothing here waits for the store to close.
            this.CreateAndAddController<PaymentPageController, ControllerResultBase>(StoreFrom);
        }
    }
}
