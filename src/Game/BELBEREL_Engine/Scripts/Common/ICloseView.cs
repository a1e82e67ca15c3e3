/*
 * A view that announces through one event when it has been closed.
 */
using System;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public interface ICloseView
    {
        event Action Closed;
    }
}
