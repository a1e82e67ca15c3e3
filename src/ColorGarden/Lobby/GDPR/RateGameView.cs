/*
 * Shows or hides the offer through TriggerRating, which sets the object's active state and then
 * raises PopupOpened or PopupClosed. Both buttons raise ButtonClicked first and then close the
 * offer through TriggerRating(false), so one tap gives ButtonClicked followed by PopupClosed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.GDPR
{
    /// <summary>
    /// Rate-us offer: the rate button opens the store page and closes the offer, the later button
    /// just closes it.
    /// </summary>
    public class RateGameView : MonoBehaviour, IRateGameView
    {
        [SerializeField] private Button _rateButton;
        [SerializeField] private Button _laterButton;
        [SerializeField] private string _storeUrl;

        public event Action PopupOpened;
        public event Action PopupClosed;
        public event Action ButtonClicked;

        private void Awake()
        {
            _rateButton.onClick.AddListener(OnRateClicked);
            _laterButton.onClick.AddListener(OnLaterClicked);
        }

        public void TriggerRating(bool show)
        {
            // An event is raised on every call, even when the offer is already in the asked state,
            // so two calls with false give two PopupClosed events.
            gameObject.SetActive(show);
            if (show)
            {
                PopupOpened?.Invoke();
            }
            else
            {
                PopupClosed?.Invoke();
            }
        }

        private void OnRateClicked()
        {
            ButtonClicked?.Invoke();
            Application.OpenURL(_storeUrl);
            TriggerRating(false);
        }

        private void OnLaterClicked()
        {
            ButtonClicked?.Invoke();
            TriggerRating(false);
        }
    }
}
