using UnityEngine;
using UnityEngine.UI;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    /// <summary>
    /// One block of the tile being coloured: grey until coloured, highlighted while its type is
    /// selected.
    /// </summary>
    public class TileBlockView : DraggbleObject
    {
        private static readonly Color NotColoredColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        [SerializeField] private Image _image;
        [SerializeField] private GameObject _highlight;

        public int Id { get; private set; }

        /// <summary>
        /// Position in the tile: x, row (height) and z.
        /// </summary>
        public Vector3Int Coord { get; private set; }

        /// <summary>
        /// The row; rows from 2 up are decorations, which cost coins.
        /// </summary>
        public int DecorationLevel => Coord.y;

        public bool IsColored { get; private set; }

        public void Initialize(BlockData blockData, Vector3Int coord, bool isColored)
        {
            Id = blockData.Id;
            Coord = coord;
            _image.sprite = blockData.GetRandomSprite();
            SetHighlight(false);
            SetColored(isColored);
        }

        /// <summary>
        /// False when the block was already coloured.
        /// </summary>
        public bool ColorIt()
        {
            if (IsColored)
                return false;

            SetColored(true);
            SetHighlight(false);
            return true;
        }

        public void SetHighlight(bool isHighlighted)
        {
            _highlight.SetActive(isHighlighted);
        }

        private void SetColored(bool isColored)
        {
            IsColored = isColored;
            _image.color = isColored ? Color.white : NotColoredColor;
        }
    }
}
