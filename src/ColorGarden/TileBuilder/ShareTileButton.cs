/*
 * Exposes the tile builder's share button as a Clicked event. Its owner sets the coin reward,
 * whether the button can be tapped, and whether it is shown. Showing and hiding switch the
 * object's active state and, when a UIAppearance is attached, let it play its appearance with or
 * without animation.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.TileBuilder
{
    /// <summary>
    /// Share button of the tile builder with its coin reward; the reward shows only when above 0.
    /// </summary>
    public class ShareTileButton : MonoBehaviour, IShareTileButton
    {
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _rewardContainer;
        [SerializeField] private TextMeshProUGUI _rewardLabel;

        public event Action Clicked;

        public long ShareReward
        {
            set
            {
                // The label is written even when the reward is hidden. A value of 0 or below hides
                // it. N0 drops decimals and groups digits by the current culture, so 1500 shows as
                // 1,500 where commas are used.
                _rewardContainer.SetActive(value > 0);
                _rewardLabel.text = value.ToString("N0");
            }
        }

        public bool IsInteractable
        {
            set => _button.interactable = value;
        }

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
            gameObject.SetActive(isActive);
            var uiAppearance = GetComponent<UIAppearance>();
            if (uiAppearance != null)
            {
                uiAppearance.Show(isActive, isAnimated);
            }
        }

        private void Awake()
        {
            _button.onClick.AddListener(() => Clicked?.Invoke());
        }
    }
}
