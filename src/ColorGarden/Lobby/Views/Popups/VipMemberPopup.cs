/*
 * Minimal popup that raises Closed for its close button and Submitted for its "let's color"
 * button, with listeners attached in Awake.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class VipMemberPopup : MonoBehaviour, IVipMemberPopup
    {
        public event Action Closed;
        public event Action Submitted;
    
        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _letsColorButton;

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        private void Awake()
        {
            InitButtons();
        }

        /// <summary>
        /// Both buttons must be assigned in the Inspector; a missing reference makes Awake throw
        /// before its listener is added.
        /// </summary>
        private void InitButtons() {
            _closeButton.onClick.AddListener(HandleCloseButtonClick);
            _letsColorButton.onClick.AddListener(HandleLetsColorButtonClick);
        }
        
        private void HandleLetsColorButtonClick() => Submitted?.Invoke();

        private void HandleCloseButtonClick() => Closed?.Invoke();
    }
}
