using UnityEngine;
using UnityEngine.UI;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    /// <summary>
    /// One tile of the world map: its image, its place on the map and the VIP lock.
    /// </summary>
    public class TileView : DraggbleObject
    {
        public RawImage tileTexture;

        [SerializeField] private GameObject _vipLock;

        /// <summary>
        /// Column (x) and row (z) on the map.
        /// </summary>
        public Vector2Int Placement { get; private set; }

        public void SetPlacement(int x, int z)
        {
            Placement = new Vector2Int(x, z);
        }

        public void SetVIPState(bool isLocked)
        {
            _vipLock.SetActive(isLocked);
        }
    }
}
