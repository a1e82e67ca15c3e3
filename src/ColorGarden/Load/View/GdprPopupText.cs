/*
 * Turns clicks on TMP link tags into LinkClicked events carrying the link's position in the text
 * as a GdprLinkType.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ColorGarden.Load.View
{
    /// <summary>
    /// Provides URL identification and link for the TMP text object used in GDPR popup with links.
    /// </summary>
    [RequireComponent(typeof(TMP_Text))]
    public class GdprPopupText : MonoBehaviour, IGdprLink, IPointerClickHandler
    {
        private TMP_Text _meshProText;
        private Camera _camera;

        public event Action<GdprLinkType> LinkClicked;

        private void Awake()
        {
            _meshProText = GetComponent<TMP_Text>();
            var canvas = _meshProText.GetComponentInParent<Canvas>();
            // TMP expects a null camera for screen space overlay canvases and the canvas's world
            // camera otherwise.
            _camera = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var clickPosition = new Vector3(eventData.position.x, eventData.position.y, 0);
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(_meshProText, clickPosition, _camera);

            if (linkIndex != -1)
            {
                // The link's index in the text becomes the enum value, so the second link maps to
                // GdprLinkType value 1, and the enum order must match the link order.
                LinkClicked?.Invoke((GdprLinkType)linkIndex);
            }
        }
    }
}
