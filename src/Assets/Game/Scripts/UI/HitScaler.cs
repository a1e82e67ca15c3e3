using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    /// <summary>
    /// Pops the object bigger and springs it back, to show a value changed.
    /// </summary>
    public class HitScaler : MonoBehaviour
    {
        [SerializeField] private float _scalePerHit = 0.2f;
        [SerializeField] private float _duration = 0.3f;

        public void Hit(float strength)
        {
            LeanTween.cancel(gameObject);
            transform.localScale = Vector3.one * (1 + _scalePerHit * strength);
            LeanTween.scale(gameObject, Vector3.one, _duration).setEaseOutCirc();
        }
    }
}
