/*
 * Binds the inspector-assigned MapsOverviewScreenConfiguration as an injectable instance; unlike
 * the sibling installers, it derives from the non-generic ScriptableObjectInstaller base.
 */
using ColorGarden.Configurations;
using UnityEngine;
using Zenject;

namespace ColorGarden.Installers
{
    [CreateAssetMenu(fileName = "MapsOverviewScreenInstaller", menuName = "Installers/Maps Overview Screen Installer")]
    public class MapsOverviewScreenInstaller : ScriptableObjectInstaller
    {
        [SerializeField] private MapsOverviewScreenConfiguration _configuration;

        public override void InstallBindings()
        {
            Container.BindInstance(_configuration);
        }
    }
}
