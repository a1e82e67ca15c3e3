namespace Infra.AudioManager
{
    /// <summary>
    /// How a sound that does not loop plays on its category's source.
    /// </summary>
    public enum PlayType
    {
        /// <summary>Over whatever the category plays.</summary>
        OneShot,
        /// <summary>In place of whatever the category plays.</summary>
        Single,
        /// <summary>Over whatever the category plays, at a slightly random pitch.</summary>
        Random
    }
}
