/*
 * Carries only the controller that produced it, with no extra data.
 */
using Infra.Controllers.Core;

namespace ColorGarden.Load
{
    public class LoadResult : ControllerResultBase
    {
        public LoadResult(ControllerBase controller)
            : base(controller)
        {
        }
    }
}
