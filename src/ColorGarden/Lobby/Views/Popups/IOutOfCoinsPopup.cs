/*
 * Out-of-coins popup that adds an AdRewardSubmitted event to IPopup's Closed and Submitted.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IOutOfCoinsPopup : IPopup
    {
        event Action AdRewardSubmitted;
    }
}
