/*
 * Popup that shows a coin amount and exposes where that amount sits on screen. Awake runs the base
 * setup, then builds a BesierPointInput from the amount transform and canvas. Point therefore
 * stays null until Awake has run. The Amount setter writes its string to the label unchanged.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI;
using Infra.AtoB;
using TMPro;
using UnityEngine;
using Zenject;

namespace ColorGarden.Lobby.Views.Popups
{

    public class CollectCoinsFromRVPopup : Popup, ICollectItemsFromRVPopup, IBesierPointable
    {
        [Header("Amount:")] [SerializeField] private Transform _amountTransform;
        [SerializeField] private TextMeshProUGUI _amountText;

        [Header("Refs. to objects:")]
        [SerializeField] private Canvas _canvas;
        
        public string Amount { set => this._amountText.text = value; }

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
