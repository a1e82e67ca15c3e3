/*
 * Popup taking an energy count, a tile preview texture and tile coordinates, whose close button
 * can be hidden through INotSkippablePopup.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ISpentEnergyForColorTilePopup : IPopup, INotSkippablePopup
    {
        void SetEnergyCount(int count);
        void SetPreviewTileImage(RenderTexture texture);
        void SetTileCoord(Vector2Int coord);
        Button GetSubmitButtonForTutorial();
        void SimulateSubmitClick();
    }
}
