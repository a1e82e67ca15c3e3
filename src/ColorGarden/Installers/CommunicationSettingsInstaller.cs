/*
 * Binds the CommunicationSettings asset assigned in the inspector as an injectable instance; the
 * asset menu entry lets this installer be created as an editor asset.
 */
using ColorGarden.Communication;
using UnityEngine;
using Zenject;

namespace ColorGarden.Installers
{
    [CreateAssetMenu(fileName = "CommunicationSettingsInstaller",
        menuName = "Installers/CommunicationSettingsInstaller")]
    public class CommunicationSettingsInstaller : ScriptableObjectInstaller<CommunicationSettingsInstaller>
    {
        [SerializeField] private CommunicationSettings _settings;

        public override void InstallBindings()
        {
            Container.BindInstance(_settings);
        }
    }
}
