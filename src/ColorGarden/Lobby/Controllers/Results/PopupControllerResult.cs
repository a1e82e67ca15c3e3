/*
 * Popup outcomes built on the controller result base: PopupControllerResult records whether the
 * popup was submitted, and RVPopupControllerResult adds a BesierPointInput on top of that.
 */
using Infra.AtoB;
using Infra.Controllers.Core;
using Infra.Observers;

namespace ColorGarden.Lobby.Controllers.Results
{
    public class RVPopupControllerResult : PopupControllerResult
    {
        public BesierPointInput Point { get; }

        public RVPopupControllerResult(BesierPointInput point, ControllerBase controller, bool submitted) : base(controller,
            submitted)
        {
            Point = point;
        }
    }
    public class PopupControllerResult : ControllerResultBase
    {
        public bool Submitted { get; }
        
        public PopupControllerResult(ControllerBase controller, bool submitted) : base(controller)
        {
            Submitted = submitted;
        }
    }
}
