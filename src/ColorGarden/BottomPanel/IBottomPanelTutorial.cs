/*
 * Gives a tutorial the maps-overview button's rect transform and a way to simulate clicking it.
 */
using Game.BELBEREL_Engine.Scripts.Common;

using UnityEngine;

namespace ColorGarden.BottomPanel
{
    public interface IBottomPanelTutorial : IView
    {
        RectTransform MapsOverviewButtonTransform { get; }
        
        void MapsOverviewButtonSimulateClick();
    }
}
