/*
 * Relays the two world buttons as one NavigationButtonClicked event that carries Left for previous
 * and Right for next. The click sound plays first when an audio manager has been set. The title
 * and the notification dot are read and written directly on their UI objects. IsGallery is only
 * stored here, for whoever sets and reads it.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AudioManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views
{
    /// <summary>
    /// The bar above the world: its title, previous (Left) and next (Right) world buttons and the
    /// notification dot.
    /// </summary>
    public class WorldNavigationBarView : MonoBehaviour, IWorldNavigationBarView
    {
        [SerializeField] private Button _previousButton;
        [SerializeField] private Button _nextButton;
        [SerializeField] private TMP_Text _title;
        [SerializeField] private GameObject _notifyIndicator;

        private IViewAudioManager _viewAudioManager;

        public event Action<NavigationButtonSign> NavigationButtonClicked;

        /// <summary>
        /// This is write-only. Until it is set, clicks still raise the event but play no sound.
        /// </summary>
        public IViewAudioManager ViewAudioManager
        {
            set => _viewAudioManager = value;
        }

        public string WorldTitle
        {
            get => _title.text;
            set => _title.text = value;
        }

        public bool IsGallery { get; set; }

        public bool IsVisibleNotifyIndicator
        {
            // This reports the dot's own active flag, so it stays true while the whole bar is
            // hidden.
            get => _notifyIndicator.activeSelf;
            set => _notifyIndicator.SetActive(value);
        }

        public void SetActive(bool active) => gameObject.SetActive(active);

        private void Awake()
        {
            _previousButton.onClick.AddListener(() => OnNavigationButtonClicked(NavigationButtonSign.Left));
            _nextButton.onClick.AddListener(() => OnNavigationButtonClicked(NavigationButtonSign.Right));
        }

        private void OnNavigationButtonClicked(NavigationButtonSign sign)
        {
            _viewAudioManager?.PlaySound("ButtonClicked");
            NavigationButtonClicked?.Invoke(sign);
        }
    }
}
