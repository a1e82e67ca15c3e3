/*
 * Shows or hides a tile builder view and resets its zoom and scroll position. It also shows a
 * cover object while the user drags the scroll area or scales with the zoom component. Awake hides
 * the cover at start and subscribes to the begin and end events of both components.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    public class TileBuilderView : MonoBehaviour, ITilerBuilderView
    {
        [SerializeField] private TileBuilderScrollRect _scrollRect;
        [SerializeField] private TileBuilderZoom       _tileBuilderZoom;
        [SerializeField] private GameObject            _cover;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Zoom is reset on every call, with force passed through. The scroll position is set to 0,
        /// 0 only when force is true.
        /// </summary>
        public void ResetPos(bool force)
        {
            _tileBuilderZoom.ResetZoom(force);
            if (force)
            {
                _scrollRect.horizontalNormalizedPosition = 0;
                _scrollRect.verticalNormalizedPosition   = 0;
            }
        }

        private void Awake()
        {
            _cover.SetActive(false);
            // The scroll rect and the zoom component share the same show and hide handlers.
            _scrollRect.BeginDrag  += ActivateCover;
            _scrollRect.EndDrag    += DeactivateCover;
            _tileBuilderZoom.BeginScaling += ActivateCover;
            _tileBuilderZoom.EndScaling   += DeactivateCover;
        }

        private void DeactivateCover()
        {
            _cover.SetActive(false);
        }

        private void ActivateCover()
        {
            _cover.SetActive(true);
        }
    }
}
