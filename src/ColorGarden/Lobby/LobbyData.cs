namespace ColorGarden.Lobby
{
    /// <summary>
    /// What the lobby is started with: why it is being entered.
    /// </summary>
    public class LobbyData
    {
        public LobbyState LobbyState { get; }

        public LobbyData(LobbyState lobbyState)
        {
            LobbyState = lobbyState;
        }
    }
}
