/*
 * Button contract: a click event plus a write-only activated flag.
 */
using System;

namespace ColorGarden.BottomPanel
{
    public interface IActivatedButton
    {
        event Action Clicked;
        bool IsActivated { set; }
    }
}
