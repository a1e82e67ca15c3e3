/*
 * Harvest collection popup: takes the harvesting amount as a double and adds an event for
 * submitting with an ad.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ICollectHarvestingPopup: IPopup
    {
        event Action OnSubmittedWithAd;
        void InitHarvestingAmount(double value); 
    }
}
