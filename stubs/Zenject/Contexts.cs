// Stand-in for Zenject's ProjectContext, SceneContext and ZenjectBinding. The project context holds
// the container of the whole run; each scene's context makes a child of it once the engine has
// built the scene, runs its installers, binds the scene's MonoBehaviours to their game interfaces
// and injects them, all before their Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public class ProjectContext
    {
        private static ProjectContext _instance;

        public static ProjectContext Instance => _instance ??= new ProjectContext();

        /// <summary>Forgets the project context (for tests); the next Instance is a new one.</summary>
        public static void Reset() => _instance = null;

        public DiContainer Container { get; } = new DiContainer();

        public void Install(IEnumerable<ScriptableObjectInstaller> scriptableObjectInstallers, IEnumerable<MonoInstaller> installers) =>
            Context.RunInstallers(Container, scriptableObjectInstallers, installers);
    }

    public class SceneContext : MonoBehaviour
    {
        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        public SceneContext() => EnginePlayer.SceneBuilt += OnSceneBuilt;

        private void OnSceneBuilt(Scene scene)
        {
            if (this && gameObject.scene != scene)
                return;
            EnginePlayer.SceneBuilt -= OnSceneBuilt;
            if (!this)
                return;

            Container = new DiContainer(ProjectContext.Instance.Container);
            Context.RunInstallers(Container, ScriptableObjectInstallers, Installers);

            var behaviours = scene.GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true)).ToList();
            foreach (var behaviour in behaviours)
                Bind(behaviour, null);
            foreach (var binding in behaviours.OfType<ZenjectBinding>())
                if (!string.IsNullOrEmpty(binding.Identifier))
                    foreach (var component in binding.Components)
                        Bind(component, binding.Identifier);
            foreach (var behaviour in behaviours)
                Container.Inject(behaviour);
        }

        /// <summary>Binds the component to each interface it implements that is not the engine's, Zenject's or the system's.</summary>
        private void Bind(Component component, string id)
        {
            foreach (var contract in component.GetType().GetInterfaces())
                if (contract.Assembly != typeof(SceneContext).Assembly && contract.Namespace?.StartsWith("System") != true)
                    Container.AddBinding(contract).WithId(id).FromInstance(component);
        }
    }

    /// <summary>Binds its components under an identifier in the scene's container.</summary>
    public class ZenjectBinding : MonoBehaviour
    {
        public Component[] Components;
        public string Identifier;
    }

    internal static class Context
    {
        public static void RunInstallers(DiContainer container, IEnumerable<ScriptableObjectInstaller> scriptableObjectInstallers,
            IEnumerable<MonoInstaller> installers)
        {
            foreach (var installer in scriptableObjectInstallers)
            {
                container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var installer in installers)
            {
                container.Inject(installer);
                installer.InstallBindings();
            }
        }
    }
}
