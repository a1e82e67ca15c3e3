using System;
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    /// <summary>
    /// Pinch zoom of the tile builder's content, on the content object itself: two touches scale
    /// it between the base scale and the maximum. BeginScaling and EndScaling mark a pinch.
    /// </summary>
    public class TileBuilderZoom : MonoBehaviour
    {
        [SerializeField] private float _zoomSpeed = 0.005f;
        [SerializeField] private float _maxScale = 2.5f;

        private bool _isScaling;

        public event Action BeginScaling;
        public event Action EndScaling;

        /// <summary>
        /// Returns to the base scale: at once when force is true, otherwise eased over 0.3 s.
        /// </summary>
        public void ResetZoom(bool force)
        {
            LeanTween.cancel(gameObject);
            if (force)
            {
                transform.localScale = Vector3.one;
            }
            else
            {
                LeanTween.scale(gameObject, Vector3.one, 0.3f);
            }
        }

        private void Update()
        {
            if (Input.touchCount == 2)
            {
                if (!_isScaling)
                {
                    _isScaling = true;
                    LeanTween.cancel(gameObject);
                    BeginScaling?.Invoke();
                }

                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);
                float prevMagnitude = ((touchZero.position - touchZero.deltaPosition) - (touchOne.position - touchOne.deltaPosition)).magnitude;
                float currentMagnitude = (touchZero.position - touchOne.position).magnitude;
                // Fingers moving apart grow the scale.
                float scale = Mathf.Clamp(transform.localScale.x + (currentMagnitude - prevMagnitude) * _zoomSpeed, 1f, _maxScale);
                transform.localScale = new Vector3(scale, scale, 1f);
            }
            else if (_isScaling)
            {
                _isScaling = false;
                EndScaling?.Invoke();
            }
        }
    }
}
