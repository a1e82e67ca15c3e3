/// <summary>
/// Four screen states, world, game, gameplay and tile top, numbered zero to three.
/// </summary>
public enum ScreenStates
{
    World,
    Game,
    Gameplay,
    TileTop,
};
