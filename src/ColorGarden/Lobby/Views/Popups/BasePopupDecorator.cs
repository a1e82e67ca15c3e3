/*
 * Wraps the sibling Popup component and re-raises its Closed and Submitted events as its own, so
 * callers can use this type through IPopup while subclasses override the forwarding methods to add
 * behaviour. Awake looks up the Popup, creates a logger named after the runtime type, then
 * subscribes; the other public members pass straight through to the Popup.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;
using XLog;

namespace ColorGarden.Lobby.Views.Popups
{
    [RequireComponent(typeof(Popup))]
    public class BasePopupDecorator : MonoBehaviour, IPopup
    {
        public event Action Closed;
        public event Action Submitted;

        protected XLog.Logger Logger;
        
        private Popup _popup;


        protected virtual void Awake()
        {
            // Must run before Subscribe, which logs through this logger when no Popup is found.
            Logger = LogManager.Default.GetLogger(GetType().Name);
            _popup = GetComponent<Popup>();

            Subscribe();
        }

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        public void SetActiveCloseButton(bool isActive) => _popup.SetActiveCloseButton(isActive);

        public Button GetSubmitButtonForTutorial() => _popup.GetSubmitButtonForTutorial();

        private void Subscribe()
        {
            if (_popup == null)
            {
                Logger.Error("Add event handlers to buttons failed");
                return;
            }

            _popup.Closed += PopupOnClose;
            _popup.Submitted += PopupOnSubmitted;
        }

        private void UnSubscribe()
        {
            if (_popup == null)
            {
                Logger.Error("remove event handlers to buttons failed");
                return;
            }

            _popup.Closed -= PopupOnClose;
            _popup.Submitted -= PopupOnSubmitted;
        }

        /// <summary>
        /// Subclasses can override these; an override that skips the base call leaves the outer
        /// event unraised.
        /// </summary>
        protected virtual void PopupOnSubmitted() => Submitted?.Invoke();

        protected virtual void PopupOnClose() => Closed?.Invoke();
    }
}
