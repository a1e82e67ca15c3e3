namespace ColorGarden.Load
{
    /// <summary>
    /// Build indices of the game's scenes.
    /// </summary>
    public enum SceneIndices
    {
        Init = 0,
        Load = 1,
        Lobby = 2
    }
}
