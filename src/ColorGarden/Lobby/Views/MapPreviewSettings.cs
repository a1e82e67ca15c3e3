using UnityEngine;

namespace ColorGarden.Lobby.Views
{
    /// <summary>
    /// What one map preview shows: name, lock state, icon and colour, stars earned against the
    /// map's total, and the stars needed to unlock it.
    /// </summary>
    public class MapPreviewSettings
    {
        public string Name { get; }
        public bool IsUnlocked { get; }
        public Sprite Icon { get; }
        public Color Color { get; }
        public int ColoredTiles { get; }
        public int TotalTiles { get; }
        public int StarsToUnlock { get; }

        public MapPreviewSettings(string name, bool isUnlocked, Sprite icon, Color color, int coloredTiles,
            int totalTiles, int starsToUnlock)
        {
            Name = name;
            IsUnlocked = isUnlocked;
            Icon = icon;
            Color = color;
            ColoredTiles = coloredTiles;
            TotalTiles = totalTiles;
            StarsToUnlock = starsToUnlock;
        }
    }
}
