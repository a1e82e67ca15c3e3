/*
 * Exposes a designer-created AtoBConfiguration asset to dependency injection: the asset is
 * assigned in the inspector and bound as an instance, so consumers can inject it.
 */
using Infra.AtoB;
using UnityEngine;
using Zenject;

namespace ColorGarden.Installers
{
    [CreateAssetMenu(fileName = "AtoBConfigurationInstaller", menuName = "Installers/A to B Configuration Installer")]
    public class AtoBConfigurationInstaller : ScriptableObjectInstaller<AtoBConfigurationInstaller>
    {
        [SerializeField] private AtoBConfiguration _configuration;

        public override void InstallBindings()
        {
            Container.BindInstance(_configuration);
        }
    }
}
