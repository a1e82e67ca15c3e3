namespace Infra.AudioManager
{
    /// <summary>
    /// Plays clips by id. Sounds share a source per category; looped sounds are the music and play
    /// on their own sources.
    /// </summary>
    public interface IViewAudioManager
    {
        void PlaySound(string soundId, string category = "", PlayType playType = PlayType.OneShot, bool loop = false);

        /// <summary>
        /// Stops what the category plays; its looped sounds too when includeLooped is set.
        /// </summary>
        void StopSounds(string category, bool includeLooped = false);
    }

    /// <summary>
    /// The audio manager with the settings' mute flags, which silence what plays and what is asked
    /// later.
    /// </summary>
    public interface IAudioManager : IViewAudioManager
    {
        bool IsMusicMuted { get; set; }
        bool IsSfxMuted { get; set; }
    }

    /// <summary>
    /// A view that plays its own sounds through the audio manager its controller hands it.
    /// </summary>
    public interface IViewAudioRequester
    {
        IViewAudioManager ViewAudioManager { set; }
    }
}
