using ColorGarden.Lobby.Controllers;
using ColorGarden.TileBuilder;
using ColorGarden.Tutorial;
using Game.Scripts.Model;
using Infra.Controllers.Core;
using UnityEngine;
using Zenject;

namespace ColorGarden.Lobby
{
    /// <summary>
    /// The lobby scene's start and game flow: the lobby (its tutorial version while the tutorial
    /// runs) until a tile is picked, the tile builder for that tile, then the lobby again, entered
    /// from the tile; a reload result enters the lobby again to reload it.
    /// </summary>
    public class LobbySceneEntryPoint : MonoBehaviour
    {
        [Inject] private ControllerFactory _controllerFactory;
        [Inject] private IGameModel _gameModel;

        private async void Start()
        {
            // The user data is loaded by now, and the game logic and manager exist.
            _gameModel.InitializeWorldsPersistence();

            var state = LobbyState.None;
            while (true)
            {
                bool tutorial = _gameModel.UserProgression.TutorialActive;
                LobbyController lobby = tutorial
                    ? _controllerFactory.Create<TutorialLobbyController>()
                    : _controllerFactory.Create<LobbyController>();
                lobby.Start(new LobbyData(state));
                var lobbyResult = await lobby.Completion;
                if (!lobbyResult.IsCompleted)
                {
                    return;
                }

                if (lobbyResult.Result.Reload)
                {
                    state = LobbyState.Reload;
                    continue;
                }

                TileBuilderController builder = tutorial
                    ? _controllerFactory.Create<TutorialTileBuilderController>()
                    : _controllerFactory.Create<TileBuilderController>();
                builder.Start(new TileBuilderData(lobbyResult.Result.Coords, lobbyResult.Result.SpendEnergy));
                await builder.Completion;
                state = LobbyState.FromTile;
            }
        }
    }
}
