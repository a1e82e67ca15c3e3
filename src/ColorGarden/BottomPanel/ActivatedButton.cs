using System;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.BottomPanel
{
    /// <summary>
    /// A bottom panel button that shows whether its screen is open.
    /// </summary>
    public class ActivatedButton : MonoBehaviour, IActivatedButton
    {
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _activatedState;

        public event Action Clicked;

        public bool IsActivated
        {
            set => _activatedState.SetActive(value);
        }

        private void Awake()
        {
            _button.onClick.AddListener(Click);
        }

        /// <summary>
        /// Does what a tap does.
        /// </summary>
        public void Click()
        {
            Clicked?.Invoke();
        }
    }
}
