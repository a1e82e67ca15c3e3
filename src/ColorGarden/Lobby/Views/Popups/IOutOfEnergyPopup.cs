/*
 * Out-of-energy popup with the same shape as IOutOfCoinsPopup: IPopup plus AdRewardSubmitted.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IOutOfEnergyPopup : IPopup
    {
        event Action AdRewardSubmitted;
    }
}
