using System.Collections;
using Assets.Scripts.Utils.ObjectPool;
using UnityEngine;

namespace Assets.Scripts.Sound
{
    /// <summary>
    /// An audio source that plays one clip at a position; when it came from a pool it hides itself
    /// and returns to that pool once the clip has finished.
    /// </summary>
    public class OneShotAudioSource : MonoBehaviour, IPoolableObject<OneShotAudioSource>
    {
        private AudioSource _audioSource;
        private ObjectPool<OneShotAudioSource> _pool;

        public AudioSource AudioSource
        {
            get
            {
                if (_audioSource == null)
                {
                    _audioSource = GetComponent<AudioSource>();
                }

                return _audioSource;
            }
        }

        public void Created(ObjectPool<OneShotAudioSource> pool)
        {
            _pool = pool;
        }

        /// <summary>
        /// The clip lasts its length divided by the pitch, in scaled time.
        /// </summary>
        public void PlayOneShot(AudioClip clip, Vector3 position, float volume, float pitch)
        {
            transform.position = position;
            AudioSource.pitch = pitch;
            AudioSource.PlayOneShot(clip, volume);
            if (_pool != null)
            {
                StartCoroutine(RecycleAfter(clip.length / System.Math.Abs(pitch)));
            }
        }

        private IEnumerator RecycleAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            gameObject.SetActive(false);
            _pool.Recycle(this);
        }
    }
}
