using System;
using System.Collections.Generic;
using ColorGarden.Lobby.Views;
using UnityEngine;

namespace ColorGarden.Configurations
{
    /// <summary>
    /// The maps overview's look: the preview prefab, each map's icon by lock state, and the preview
    /// colour by lock state.
    /// </summary>
    [CreateAssetMenu(fileName = nameof(MapsOverviewScreenConfiguration), menuName = "Configurations/" + nameof(MapsOverviewScreenConfiguration))]
    public class MapsOverviewScreenConfiguration : ScriptableObject
    {
        [Serializable]
        public class MapIcons
        {
            public string MapId;
            public Sprite UnlockedIcon;
            public Sprite LockedIcon;
        }

        public MapPreview MapPreviewPrefab;

        [SerializeField] private List<MapIcons> _mapIcons;
        [SerializeField] private Color _unlockedColor;
        [SerializeField] private Color _lockedColor;

        /// <summary>
        /// Null for a map that has no icons listed.
        /// </summary>
        public Sprite GetMapPreviewIcon(string mapId, bool isUnlocked)
        {
            var icons = _mapIcons.Find(i => i.MapId == mapId);
            if (icons == null)
            {
                return null;
            }

            return isUnlocked ? icons.UnlockedIcon : icons.LockedIcon;
        }

        public Color GetMapPreviewColor(bool isUnlocked) => isUnlocked ? _unlockedColor : _lockedColor;
    }
}
