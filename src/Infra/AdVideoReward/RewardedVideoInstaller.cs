/*
 * Zenject installer asset that binds the inspector-set RewardedVideoSettings instance, so the
 * container can supply it to constructors such as IronSourceService's.
 */
using UnityEngine;
using Zenject;

namespace Infra.AdVideoReward
{
    [CreateAssetMenu(fileName = "RewardedVideoInstaller", menuName = "Installers/RewardedVideoInstaller")]
    public class RewardedVideoInstaller : ScriptableObjectInstaller<RewardedVideoInstaller>
    {
        [SerializeField] private RewardedVideoSettings _settings;
        
        public override void InstallBindings()
        {
            Container.BindInstance(_settings);
        }
    }
}
