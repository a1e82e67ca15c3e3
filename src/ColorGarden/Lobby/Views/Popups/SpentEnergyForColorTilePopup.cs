/*
 * Popup marked INotSkippablePopup that shows an energy cost and a tile preview for a given tile
 * coordinate. Callers fill it through the setters. SimulateSubmitClick runs the base submit
 * handler exactly as a user submit would, so code can confirm the popup without a tap.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ColorGarden.Lobby.Views.Popups
{
    public class SpentEnergyForColorTilePopup : BasePopupDecorator, ISpentEnergyForColorTilePopup, INotSkippablePopup
    {
        #region Fields

        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _energyCount;

        [Header("Images:")]
        [SerializeField] private RawImage _tilePreviewImage;

        [Header("Data:")]
        [SerializeField] private Vector2Int _tileCoord;

        #endregion

        #region Service

        public void SetEnergyCount(int count)
        {
            // For example, a count of 5 is shown as "x5".
            this._energyCount.text = "x" + count;
        }

        public void SetPreviewTileImage(RenderTexture texture)
        {
            this._tilePreviewImage.texture = texture;
        }

        public void SetTileCoord(Vector2Int coord)
        {
            this._tileCoord = coord;
        }

        /// <summary>
        /// Calls the inherited submit handler directly, so whatever the base does on submit happens
        /// here too.
        /// </summary>
        public void SimulateSubmitClick()
        {
            PopupOnSubmitted();
        }

        #endregion
    }
}
