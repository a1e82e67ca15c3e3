/*
 * UIAppearance variant that also shows a star-count text, with the text component taken from a
 * referenced object during Awake.
 */
using UnityEngine;
using TMPro;

namespace Game.Scripts.UI
{
    public class UIAllStars : UIAppearance
    {
        [SerializeField] private GameObject _textGO;
        private TextMeshProUGUI _text;

        protected override void Awake()
        {
            base.Awake();
            _text = _textGO.GetComponent<TextMeshProUGUI>();
        }

        public void SetAllStarsText(string count)
        {
            // Guard covers calls made before Awake, or made when the object lacks a
            // TextMeshProUGUI.
            if (_text != null)
            {
                _text.text = count;
            }
        }
    }
}
