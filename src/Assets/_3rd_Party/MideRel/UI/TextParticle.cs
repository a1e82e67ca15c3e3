using System.Collections;
using Assets.Scripts.Utils.ObjectPool;
using TMPro;
using UnityEngine;

namespace Assets._3rd_Party.MideRel.UI
{
    /// <summary>
    /// A floating text taken from a pool: Emit shows the text at a position, moves it by a
    /// velocity and fades it out over its lifetime, then hides it and gives it back to its pool.
    /// </summary>
    public class TextParticle : MonoBehaviour, IPoolableObject<TextParticle>
    {
        [SerializeField]
        private TextMeshProUGUI _text;

        private ObjectPool<TextParticle> _pool;

        public void Created(ObjectPool<TextParticle> pool)
        {
            _pool = pool;
        }

        /// <summary>
        /// Run as a coroutine. With billboard the text turns to face the main camera each frame.
        /// Velocity is in world units per second of scaled time.
        /// </summary>
        public IEnumerator Emit(string text, Vector3 position, Vector3 velocity, float lifetime, bool billboard)
        {
            _text.text = text;
            var color = _text.color;
            transform.position = position;

            for (var age = 0f; age < lifetime; age += Time.deltaTime)
            {
                color.a = 1f - age / lifetime;
                _text.color = color;
                if (billboard && Camera.main != null)
                {
                    transform.rotation = Camera.main.transform.rotation;
                }

                yield return null;
                transform.position += velocity * Time.deltaTime;
            }

            color.a = 1f;
            _text.color = color;
            gameObject.SetActive(false);
            _pool?.Recycle(this);
        }
    }
}
