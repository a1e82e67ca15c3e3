/*
 * Zenject installer, created from the Installers asset menu, that binds its serialized
 * AnalyticsSettings asset as a single instance so other classes can have it injected.
 */
using ColorGarden.Initialization.Service.Analyticks.Settings;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = nameof(AnalyticSettingsInstaller), menuName = "Installers/" + nameof(AnalyticSettingsInstaller))]
public class AnalyticSettingsInstaller : ScriptableObjectInstaller<AnalyticSettingsInstaller>
{   
    [SerializeField] 
    private AnalyticsSettings _settings;

    public override void InstallBindings()
    {
        Container.BindInstance(_settings);
    }
}
