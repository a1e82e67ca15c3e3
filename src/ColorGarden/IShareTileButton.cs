/*
 * Animated share button with a click event, a settable reward amount and an interactable flag.
 */
using System;

using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden
{
    public interface IShareTileButton : IAnimatedView
    {
        event Action Clicked;
        long ShareReward { set; }
        bool IsInteractable { set; }
    }
}
