/*
 * Binds the inspector-assigned LoggerConfiguration asset into the container as an instance, and
 * the asset menu attribute lets this installer be created as an editor asset.
 */
using Infra.Logging;
using UnityEngine;
using Zenject;

namespace ColorGarden.Installers
{
    [CreateAssetMenu(fileName = "LoggerConfigurationInstaller", menuName = "Installers/LoggerConfigurationInstaller")]
    public class LoggerConfigurationInstaller : ScriptableObjectInstaller<LoggerConfigurationInstaller>
    {
        [SerializeField] private LoggerConfiguration _loggerConfiguration;

        public override void InstallBindings()
        {
            Container.BindInstance(_loggerConfiguration);
        }
    }
}
