namespace ColorGarden
{
    /// <summary>
    /// The tutorial's scene view: hints and blocker over the lobby and the tile builder.
    /// </summary>
    public interface ITutorialView
    {
    }
}
