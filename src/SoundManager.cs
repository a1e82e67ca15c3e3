/*
 * A singleton that plays one-shot sound effects from two pooled prefabs, one for positioned 3D
 * sound and one for 2D sound. The pools are created in Start, so play calls need Start to have run
 * first. Both pools are cleaned when the singleton is destroyed. Null clips are ignored.
 */
using Assets.Scripts.Sound;
using Assets.Scripts.Utils.ObjectPool;
using UnityEngine;

public class SoundManager : MonoSingleton<SoundManager> {
    [SerializeField, Tooltip("Prefab for one shot 3D audio source and sound effects source")]
    private OneShotAudioSource _sfxAudioSourcePrefab;

    [SerializeField, Tooltip("Prefab for one shot 2D audio source and sound effects source")]
    private OneShotAudioSource _2dsfxAudioSourcePrefab;

    private ObjectPool<OneShotAudioSource> _audioSourcePool;
    private ObjectPool<OneShotAudioSource> _2dAudioSourcePool;

    /// <summary>
    /// These two methods instantiate straight from the 3D prefab, outside the pool, so each call
    /// makes a new copy that the caller then owns.
    /// </summary>
    public OneShotAudioSource InstantiateAudioSource() {
        return Instantiate(_sfxAudioSourcePrefab);
    }

    public AudioSource InstansiateSfxAudioSource() {
        return Instantiate(_sfxAudioSourcePrefab).AudioSource;
    }

    public void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch = 1f) {
        if (clip == null) {
            return;
        }

        var sfxAudioSource = _audioSourcePool.Get();
        sfxAudioSource.PlayOneShot(clip, position, volume, pitch);
    }

    public void Play2DClip(AudioClip clip, float volume, float pitch = 1f) {
        if (clip == null) {
            return;
        }

        var sfxAudioSource = _2dAudioSourcePool.Get();
        // 2D sources are given Vector3.zero as their position.
        sfxAudioSource.PlayOneShot(clip, Vector3.zero, volume, pitch);
    }

    protected override void InternalInit() {
    }

    private void Start() {
        _audioSourcePool = ObjectPool<OneShotAudioSource>.GetOrCreatePool(_sfxAudioSourcePrefab, 15, 0, false);
        _2dAudioSourcePool = ObjectPool<OneShotAudioSource>.GetOrCreatePool(_2dsfxAudioSourcePrefab, 10, 0, false);
    }

    protected override void InternalOnDestroy() {
        _2dAudioSourcePool.Clean();
        _audioSourcePool.Clean();
    }
}
