/*
 * Creates one root object kept across scene loads and adds every AudioSource to it. Sounds that do
 * not loop reuse one source per category, created on first use. Each looped sound gets a new
 * source, kept in a list under its category until StopSounds with includeLooped destroys it. The
 * mute setters change the existing sources, and AddSource gives each new source the current flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Infra.AudioManager
{
    /// <summary>
    /// Plays clips from Resources through AudioSources on an object that outlives scene loads: one
    /// source per category for effects, one per looped sound for music.
    /// </summary>
    public class AudioManager : IAudioManager
    {
        private readonly GameObject _root;
        private readonly Dictionary<string, AudioSource> _effects = new Dictionary<string, AudioSource>();
        /// <summary>
        /// A list rather than a dictionary, because one category can hold several looped sources.
        /// </summary>
        private readonly List<KeyValuePair<string, AudioSource>> _music = new List<KeyValuePair<string, AudioSource>>();
        private bool _isMusicMuted;
        private bool _isSfxMuted;

        public bool IsMusicMuted
        {
            get => _isMusicMuted;
            set
            {
                _isMusicMuted = value;
                foreach (var music in _music)
                {
                    music.Value.mute = value;
                }
            }
        }

        public bool IsSfxMuted
        {
            get => _isSfxMuted;
            set
            {
                _isSfxMuted = value;
                foreach (var effect in _effects.Values)
                {
                    effect.mute = value;
                }
            }
        }

        public AudioManager()
        {
            _root = new GameObject(nameof(AudioManager));
            Object.DontDestroyOnLoad(_root);
        }

        /// <summary>
        /// soundId is a path under a Resources folder.
        /// </summary>
        public void PlaySound(string soundId, string category = "", PlayType playType = PlayType.OneShot, bool loop = false)
        {
            var clip = Resources.Load<AudioClip>(soundId);
            // Looped sounds ignore playType, and a new source is added on every call, so playing
            // the same looped id twice plays it twice.
            if (loop)
            {
                var music = AddSource(_isMusicMuted);
                music.clip = clip;
                music.loop = true;
                music.Play();
                _music.Add(new KeyValuePair<string, AudioSource>(category, music));
                return;
            }

            // The empty default category is a key like any other, so uncategorised effects share
            // one source.
            if (!_effects.TryGetValue(category, out var effect))
            {
                effect = AddSource(_isSfxMuted);
                _effects[category] = effect;
            }

            // Set on every call, so the pitch from a Random play goes back to 1 for the next
            // OneShot or Single play.
            effect.pitch = playType == PlayType.Random ? Random.Range(0.9f, 1.1f) : 1f;
            // Single replaces the clip the source is playing. PlayOneShot plays over it.
            if (playType == PlayType.Single)
            {
                effect.clip = clip;
                effect.Play();
            }
            else
            {
                effect.PlayOneShot(clip);
            }
        }

        public void StopSounds(string category, bool includeLooped = false)
        {
            if (_effects.TryGetValue(category, out var effect))
            {
                effect.Stop();
            }

            if (!includeLooped)
            {
                return;
            }

            // FindAll returns a new list, so removing entries from _music inside this loop is
            // allowed.
            foreach (var music in _music.FindAll(m => m.Key == category))
            {
                music.Value.Stop();
                // Destroys only this AudioSource component. The root object stays.
                Object.Destroy(music.Value);
                _music.Remove(music);
            }
        }

        private AudioSource AddSource(bool mute)
        {
            var source = _root.AddComponent<AudioSource>();
            source.mute = mute;
            return source;
        }
    }
}
