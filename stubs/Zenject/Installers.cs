// Stand-in for Zenject's installers: plain, MonoBehaviour and ScriptableObject installers, each
// given the container to bind into by injection before its InstallBindings runs.
using UnityEngine;

namespace Zenject
{
    public abstract class Installer<TDerived> where TDerived : Installer<TDerived>
    {
        [Inject] private DiContainer _container;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();

        public static void Install(DiContainer container) => container.Instantiate<TDerived>().InstallBindings();
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject] private DiContainer _container;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject] private DiContainer _container;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived> { }
}
