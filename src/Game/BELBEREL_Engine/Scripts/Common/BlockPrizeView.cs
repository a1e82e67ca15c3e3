/*
 * Shows a block prize as a tile image plus a count label. BindBlock makes the label visible and
 * pushes the model's count through Count, whose setter is the only place the label text is
 * written; the color properties read and write the image and label directly.
 */
using Assets.Scripts.UI;
using Game.Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class BlockPrizeView : MonoBehaviour
    {
        [SerializeField] private Image _tileImage;
        [SerializeField] private TextAdapter _countText;

        private int _count;
        private const string CountFormat = "X{0}";

        public int Count
        {
            get => _count;
            set
            {
                _count = value;
                // Formatted through CountFormat, so a count of 5 shows as X5.
                _countText.text = string.Format(CountFormat, _count);
            }
        }

        public Color ImageColor
        {
            get => _tileImage.color;
            set => _tileImage.color = value;
        }

        public Color CountColor
        {
            get => _countText.color;
            set => _countText.color = value;
        }

        public void BindBlock(BlockModel blockModel)
        {
            _countText.gameObject.SetActive(true);
            Count = blockModel.Count;
        }
    }
}
