// Stand-in for the Unity engine's audio: AudioSource keeps its settings and plays for the clip's
// length in game time (no sound is made); AudioClip is a blank placeholder with a length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        private float _playingUntil = float.NegativeInfinity;

        /// <summary>True from Play until the clip's length has passed (for ever with loop) or Stop.</summary>
        public bool isPlaying => Time.unscaledTime < _playingUntil;

        public void Play()
        {
            if (clip != null) _playingUntil = loop ? float.PositiveInfinity : EndOf(clip);
        }

        public void Stop() => _playingUntil = float.NegativeInfinity;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) _playingUntil = System.Math.Max(_playingUntil, EndOf(clip));
        }

        private float EndOf(AudioClip played) => Time.unscaledTime + played.length / System.Math.Max(System.Math.Abs(pitch), 0.01f);
    }
}
