/*
 * Back button on the game screen that plays a click sound and then raises Clicked. It toggles its
 * visibility either instantly or through an optional UIAppearance on the same object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AudioManager;

namespace Game.Scripts.UI.Game
{
    public class TileBackButtonView : MonoBehaviour, ITileBackButtonView, IAnimatedView, IViewAudioRequester, ITileBackButtonTutorial
    {
        [SerializeField] private Button _button;

        public event Action Clicked;
        
        /// <summary>
        /// Looked up on each access rather than cached.
        /// </summary>
        public RectTransform Transform => GetComponent<RectTransform>();

        private IViewAudioManager _viewAudioManager;
        public IViewAudioManager ViewAudioManager { set => _viewAudioManager = value; }
        
        public void SetActive(bool isActive)
        {
            Show(isActive, false);
        }

        public void SetActiveAnimated(bool isActive)
        {
            Show(isActive, true);
        }

        private void Show(bool isActive, bool isAnimated)
        {
            // The object is activated before UIAppearance is told, so a show animation runs on an
            // active object; on hide, deactivation comes first.
            gameObject.SetActive(isActive);
            var uiAppearance = GetComponent<UIAppearance>();
            
            if (uiAppearance != null)
            {
                uiAppearance.Show(isActive, isAnimated);
            }
        }
        
        private void Awake()
        {
            _button.onClick.AddListener(() =>
            {
                // The sound is skipped when no audio manager has been injected, but the event
                // still fires.
                _viewAudioManager?.PlaySound("ButtonClicked");
                Clicked?.Invoke();
            });
        }
    }
}
