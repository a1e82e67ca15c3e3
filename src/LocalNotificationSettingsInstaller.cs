/*
 * Installer that binds the serialized list of local notification settings as one instance, so
 * consumers inject the whole List<LocalNotificationSettings> rather than single entries.
 */
using System.Collections.Generic;
using ColorGarden.Notification.Settings;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = nameof(LocalNotificationSettingsInstaller), menuName = "Installers/" + nameof(LocalNotificationSettingsInstaller))]
public class LocalNotificationSettingsInstaller : ScriptableObjectInstaller<LocalNotificationSettingsInstaller>
{
    [SerializeField] 
    private List<LocalNotificationSettings> _settings;

    public override void InstallBindings()
    {
        Container.BindInstance(_settings);
    }
}
