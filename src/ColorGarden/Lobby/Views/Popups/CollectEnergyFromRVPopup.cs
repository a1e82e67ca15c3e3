/*
 * Popup that shows an energy pack amount and exposes the label's screen position as a
 * BesierPointInput. That input is built from the amount transform and canvas after the base Awake,
 * so Point is null before then.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI;
using Infra.AtoB;
using TMPro;
using UnityEngine;
using Zenject;

namespace ColorGarden.Lobby.Views.Popups
{

    public class CollectEnergyFromRVPopup : Popup, ICollectItemsFromRVPopup, IBesierPointable
    {
        private const string AmountFormat = "{0} PACK";
        [Header("Amount:")] [SerializeField] private Transform _amountTransform;
        [SerializeField] private TextMeshProUGUI _amountText;

        [Header("Refs. to objects:")]
        [SerializeField] private Canvas _canvas;
        
        /// <summary>
        /// Formats through AmountFormat, so an Amount of "3" displays as "3 PACK".
        /// </summary>
        public string Amount { set => this._amountText.text = string.Format(AmountFormat, value); }

        public BesierPointInput Point { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            this.Initialize();
        }

        void Initialize()
        {
            this.Point = new BesierPointInput
            {
                Point = this._amountTransform,
                Canvas = this._canvas,
            };
        }
    }
}
