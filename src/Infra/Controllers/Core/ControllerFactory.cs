using Zenject;

namespace Infra.Controllers.Core
{
    /// <summary>
    /// Creates controllers by type from the container, which binds each controller as transient,
    /// so every call gives a new instance with its dependencies injected.
    /// </summary>
    public class ControllerFactory
    {
        private readonly DiContainer _container;

        public ControllerFactory(DiContainer container)
        {
            _container = container;
        }

        public T Create<T>() where T : ControllerBase
        {
            return _container.Resolve<T>();
        }
    }
}
