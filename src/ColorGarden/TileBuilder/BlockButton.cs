/*
 * One selectable block tile in the selector strip: it shows a sprite, a 1-based index and an
 * optional price, and it reports taps through Clicked. Selection and completion are kept in
 * fields, and these fields drive the frame color, the check mark and the index label.
 * InitBlockTile fills in the content once, and the price, selection and completion setters can
 * then change on their own afterwards.
 */
using System;
using Game.Scripts.UI.Game;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ColorGarden.TileBuilder
{
    public class BlockButton : MonoBehaviour, IPointerClickHandler, IBlockButtonTutorial
    {
        [Header("Image links")]
        [SerializeField] private Image _tileImage;
        [SerializeField] private Image _selectedFrame;
        
        [Header("Text links")]
        [SerializeField] private TextMeshProUGUI _intexLabel;
        [SerializeField] private TextMeshProUGUI _priceLabel;

        [Header("Object links")]
        [SerializeField] private GameObject _priceContainer;
        [SerializeField] private GameObject _checkMark;
        
        [Header("Colors")]
        [SerializeField] private Color _selectedColor;
        [SerializeField] private Color _unselectedColor;
        [SerializeField] private Color _premiumColor;
        
        private bool _isCompleted;
        private bool _isSelected;
        
        public event Action Clicked;
        
        public bool IsCompleted
        {
            get => _isCompleted;
            set => SetCompleted(value);
        }
        
        public bool IsActiveAndEnabled
        {
            get => isActiveAndEnabled;
        }
        
        public bool IsSelected
        {
            get => _isSelected;
            set => SetSelected(value);
        }
        
        /// <summary>
        /// Null if the object's transform is not a RectTransform, because the as cast returns null
        /// instead of throwing.
        /// </summary>
        public RectTransform RectTransform => transform as RectTransform;
       
        public long Price
        {
            // N0 uses the current culture with digit grouping and no decimals, so 12500 shows as
            // 12,500 under comma grouping.
            set => _priceLabel.text = value.ToString("N0");
        }

        public bool IsPriceVisible
        {
            set => _priceContainer.gameObject.SetActive(value);
        }
        
        /// <summary>
        /// For VIP blocks this shows the price container and sets the V.I.P text in the premium
        /// color. Non-VIP blocks leave these untouched. Later writes to Price or IsPriceVisible
        /// replace this text and visibility, but they keep the color.
        /// </summary>
        public void InitBlockTile(global::BlockData blockData, int index)
        {
            if (blockData.IsVIP)
            {
                _priceContainer.SetActive(true);
                _priceLabel.color = _premiumColor;
                _priceLabel.text = "V.I.P";
            }
            
            _tileImage.sprite = blockData.GetRandomSprite();
            // The index is zero-based, so the first block is labelled 1.
            _intexLabel.text = (index + 1).ToString();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The event data is never read, so callers may pass null to act as a tap.
            Clicked?.Invoke();
        }
        
        private void SetSelected(bool selected)
        {
            _selectedFrame.color = selected ? _selectedColor : _unselectedColor;
            _isSelected = selected;
        }

        private void SetCompleted(bool isCompleted)
        {
            // A completed tile swaps its index label for the check mark, and passing false brings
            // the label back.
            _checkMark.SetActive(isCompleted);

            _intexLabel.gameObject.SetActive(!isCompleted);
            _isCompleted = isCompleted;
        }

    }
}
