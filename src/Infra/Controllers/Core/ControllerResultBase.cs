namespace Infra.Controllers.Core
{
    /// <summary>
    /// Base of controller results: it carries the controller that finished.
    /// </summary>
    public class ControllerResultBase
    {
        public ControllerBase Controller { get; }

        public ControllerResultBase(ControllerBase controller)
        {
            Controller = controller;
        }
    }
}
