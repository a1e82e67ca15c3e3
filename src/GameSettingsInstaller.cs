/*
 * Installer that binds four serialized configuration assets, for resources, drag end, VIP
 * subscription and purchase store, each as a single instance resolved by its own type.
 */
using ColorGarden;
using Game.Scripts.Data;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = nameof(GameSettingsInstaller), menuName = "Installers/" + nameof(GameSettingsInstaller))]
public class GameSettingsInstaller : ScriptableObjectInstaller<GameSettingsInstaller>
{   
    [SerializeField] 
    private GameResourcesConfig _gameResourcesConfig;
    
    [SerializeField]
    private EndDragEventConfig _endDragEventConfig;
    
    [SerializeField]
    private VipSubscriptionConfig _vipSubscriptionConfig;
    
    [SerializeField] 
    private PurchaseStoreConfig _purchaseStoreConfig;
    
    public override void InstallBindings()
    {
        // Each config has its own type, so consumers inject them directly without identifiers; a
        // second field of an already bound type would need one.
        Container.BindInstance(_gameResourcesConfig);
        Container.BindInstance(_endDragEventConfig);
        Container.BindInstance(_vipSubscriptionConfig);
        Container.BindInstance(_purchaseStoreConfig);
    }

}
