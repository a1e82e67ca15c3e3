using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views
{
    /// <summary>
    /// One map in the maps overview. A locked map shows the stars it needs; a tap raises Clicked
    /// whether the map is locked or not.
    /// </summary>
    public class MapPreview : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _icon;
        [SerializeField] private TMP_Text _name;
        [SerializeField] private TMP_Text _progress;
        [SerializeField] private GameObject _lockedState;
        [SerializeField] private TMP_Text _starsToUnlock;

        public event Action Clicked;

        private void Awake()
        {
            _button.onClick.AddListener(() => Clicked?.Invoke());
        }

        public void Initialize(MapPreviewSettings settings)
        {
            _name.text = settings.Name;
            _icon.sprite = settings.Icon;
            _icon.color = settings.Color;
            _progress.text = $"{settings.ColoredTiles}/{settings.TotalTiles}";
            _lockedState.SetActive(!settings.IsUnlocked);
            _starsToUnlock.text = settings.StarsToUnlock.ToString();
        }
    }
}
