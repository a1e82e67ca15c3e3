/*
 * Child controller whose OnStart is empty, so starting it does nothing here.
 */
using Infra.Controllers.Core;

namespace ColorGarden.TileBuilder
{
    public class TileController : ControllerBase
    {
        public TileController(ControllerFactory controllerFactory) : base(controllerFactory)
        {
        }

        protected override void OnStart()
        {
            
        }
    }
}
