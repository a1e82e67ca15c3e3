/// <summary>
/// Panner contract with two entry points: entering game mode and entering the lobby.
/// </summary>
public interface IPanner
{
    void EnteredGameMode();

    void EnterLobby();
}
