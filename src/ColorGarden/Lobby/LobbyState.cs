/*
 * Lobby entry state: none, coming from a tile, or a reload.
 */
namespace ColorGarden.Lobby
{
    public enum LobbyState
    {
        None,
        FromTile,
        Reload
    }
}
