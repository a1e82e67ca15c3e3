namespace Infra.AudioManager
{
    /// <summary>
    /// Clip names, as kept in Resources.
    /// </summary>
    public static class SoundId
    {
        public const string PopupOpen = "PopupOpen";
    }

    public static class SoundCategory
    {
        public const string Popup = "Popup";
    }
}
