/*
 * Installer that parses its JSON text asset into GameData and binds the result as a single
 * instance.
 */
using Game.BELBEREL_Engine.Scripts.Data;
using MideRel.Utils;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = nameof(GameDataInstaller), menuName = "Installers/" + nameof(GameDataInstaller))]
public class GameDataInstaller : ScriptableObjectInstaller<GameDataInstaller>
{
    [SerializeField] public TextAsset _gameData;

    private GameData _mapsGameData;

    public override void InstallBindings()
    {
        // Parsing runs on every InstallBindings call; an unassigned text asset throws before
        // anything is bound.
        InitGameData();
        
        Container.BindInstance(_mapsGameData);
    }

    private void InitGameData()
    {
        _mapsGameData = JsonUtil.Deserialize<GameData>(_gameData.text);
    }
}
