/*
 * Emits floating text particles from a pool of one prefab. Each particle's animation runs as a
 * coroutine on this component, so deactivating or destroying this object stops the particles
 * mid-flight.
 */
using Assets._3rd_Party.MideRel.UI;
using Assets.Scripts.Utils.ObjectPool;
using UnityEngine;

public class TextParticleSystem : MonoBehaviour {
    [SerializeField]
    private TextParticle _textPrefab;

    private ObjectPool<TextParticle> _textPool;

    private void Start() {
        _textPool = ObjectPool<TextParticle>.GetOrCreatePool(_textPrefab, 0, 0, true);
    }

    public void Emit(Vector3 position, string text, Vector3 velocity, float lifetime, bool billboard = true) {
        var textParticle = _textPool.Get();
        StartCoroutine(textParticle.Emit(text, position, velocity, lifetime, billboard));
    }
}
