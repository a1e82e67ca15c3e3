/*
 * Applies the player's saved mute preferences to the audio manager at start, reading one boolean
 * per channel from local storage under the two keys below.
 */
using Infra.Core;
using Infra.Controllers.Core;
using Infra.AudioManager;

namespace ColorGarden.Controllers
{

    public class AudioInitializeController : ControllerBase
    {
        private readonly ILocalStorage _localStorage;
        private readonly IAudioManager _audioManager;

        /// <summary>
        /// Any code that stores these preferences must write under the same strings for them to be
        /// picked up here.
        /// </summary>
        public const string GameSettingsIsSfxMutedKey = "GameSettings_IsSfxMuted";
        public const string GameSettingsIsMusicMutedKey = "GameSettings_IsMusicMuted";

        public AudioInitializeController(ILocalStorage localStorage, IAudioManager audioManager, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _localStorage = localStorage;
            _audioManager = audioManager;
        }


        protected override void OnStart()
        {
            var isSfxMuted = _localStorage.GetData<bool>(GameSettingsIsSfxMutedKey);
            _audioManager.IsSfxMuted = isSfxMuted;

            var isMusicMuted = _localStorage.GetData<bool>(GameSettingsIsMusicMutedKey);
            _audioManager.IsMusicMuted = isMusicMuted;
        }
    }
}
