/*
 * Base popup view that turns clicks on its close and submit buttons into Closed and Submitted
 * events; BasePopupDecorator subscribes to these events and forwards them.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using MideRel;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class Popup : MonoBehaviour, IPopup
    {
        public event Action Closed;
        public event Action Submitted;
   
        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _submitButton;

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        /// <summary>
        /// Hides the whole close button GameObject, not just its interactivity.
        /// </summary>
        public void SetActiveCloseButton(bool isActive) => _closeButton.gameObject.SetActive(isActive);

        public Button GetSubmitButtonForTutorial() => _submitButton;

        /// <summary>
        /// Virtual so subclasses can extend startup; an override must call base.Awake or the button
        /// listeners are never added.
        /// </summary>
        protected virtual void Awake()
        {
            Initialize();
        }

        private void Initialize()
        {
            InitializeButtons();
        }

        private void InitializeButtons()
        {
            _closeButton?.onClick.AddListener(PopupOnCloseButtonClicked);
            _submitButton?.onClick.AddListener(PopupOnSubmitButtonClicked);
        }

        private void PopupOnCloseButtonClicked() => Closed?.Invoke();

        private void PopupOnSubmitButtonClicked() => Submitted?.Invoke();
    }
}
