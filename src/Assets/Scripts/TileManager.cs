/*
 * Builds and maintains the on-screen isometric grid of world tiles. LoadMap destroys existing
 * tiles and instantiates one TileView per map cell, keyed by its (x, z) cell. Each tile goes to
 * SetUpOneTile, which positions it, swaps in its rendered image, applies the VIP lock and seeds
 * decoration positions in the tile's state. After all cells, LoadMap raises MapLoaded, lets the
 * top panel handle locked maps and unloads unused assets. Tile clicks and pointer-downs are
 * forwarded except while panning or pinching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Assets.Game.BELBEREL_Engine.Scripts.Data;

using ColorGarden;

using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;

using UnityEngine;
using UnityEngine.UI;

using Zenject;

namespace Assets.Scripts
{
    /// <summary>
    /// This class handles the world (tiles) rendering.
    /// </summary>
    public class TileManager : MonoSingleton<TileManager>, ITileManager
    {
        /// <summary>
        /// What the event is triggered when tile is clicked    
        /// </summary>
        public event Action<DraggbleObject> TileClicked;

        /// <summary>
        /// What the event is triggered when tile is pointer downed
        /// </summary>
        public event Action<DraggbleObject> TilePointerDown;

        public event Action MapLoaded;

        //How many pixels of the tile texture are taken up by the actual flat part of the tile in the texture
        private const int TILE_PIXELS_WIDE = 614;
        private const int TILE_PIXELS_HIGH = 356;
        /// <summary>
        /// Lowest block layer (y) scanned for decorations; layers 0 and 1 are never counted.
        /// </summary>
        private const int DecorationLevelHeight = 2;

        [SerializeField]
        private RectTransform _tileContainer;
        [SerializeField]
        private TileView _tilePrefab;

        [Inject]
        private IUserModel _userModel;

        /// <summary>
        /// Keyed by (x, z) map cell; the Vector2Int y component holds z.
        /// </summary>
        private Dictionary<Vector2Int, TileView> _worldTilesDic = new Dictionary<Vector2Int, TileView>();

        /// <summary>
        /// Show or hide the whole world of tiles
        /// </summary>
        /// <param name="visible"></param>
        public void Show(bool visible)
        {
            _tileContainer.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Called to load the world of tiles
        /// </summary>
        /// <param name="map">Map description object</param>
        /// <param name="tilePerFrame">Should it load tiles one per frame</param>
        public IEnumerator LoadMap(MapData map, bool tilePerFrame = false)
        {
            ClearWorldTiles();

            // Half-tile steps: each grid step moves 307 pixels horizontally and 178 vertically.
            float deltaX = TILE_PIXELS_WIDE / 2f;
            float deltaY = TILE_PIXELS_HIGH / 2f;

            // Shifts every tile left by half the map width in steps; for Width 4 this is 4 / 2 *
            // 307 = 614.
            float xOffset = map.Width / 2f * deltaX;

            // Creation order sets sibling order, and Unity UI draws later siblings on top. Cells
            // lower on screen (smaller x, larger z) are created later and overlap those above.
            for (int x = map.Width - 1; x >= 0; x--)
                for (int z = 0; z < map.Depth; z++)
                {
                    TileView tile;
                    // The dictionary was just cleared, so each cell gets a freshly instantiated
                    // tile here.
                    if (!_worldTilesDic.TryGetValue(new Vector2Int(x, z), out tile))
                    {
                        tile = Instantiate(_tilePrefab, _tileContainer.transform);

                        tile.transform.localScale = Vector3.one;

                        tile.Clicked += OnClicked;
                        tile.PointerDown += OnPointerDown;
                        tile.name = $"WorldTile[{x},{z}]";
                        _worldTilesDic.Add(new Vector2Int(x, z), tile);
                    }

                    // When tilePerFrame is set, waits one frame before setting up each tile,
                    // spreading the work.
                    if (tilePerFrame)
                        yield return null;

                    SetUpOneTile(map, x, z, deltaX, xOffset, deltaY, tile);
                }

            MapLoaded?.Invoke();

            TopPanelView.instance.HandleLockedMap();

            Resources.UnloadUnusedAssets();
        }

        public void SetUpOneTile(MapData map, int x, int z, float deltaX, float xOffset, float deltaY, TileView tile)
        {
            TileMapData tileInfo = GameLogic.instance.GameModel
                .GetTileMapData(map.Name, x, z);

            tile.SetPlacement(x, z);

            // Isometric placement: with deltaX 307, deltaY 178 and xOffset 614, cell (1, 2) lands
            // at (3 * 307 - 614, -1 * 178) = (307, -178).
            tile.transform.localPosition = new Vector3(
                x * deltaX + z * deltaX - xOffset,
                x * deltaY - z * deltaY, 0);

            RenderTexture newTex = TileImageProvider.instance.GetTileImage(map.Name, x, z);
            // Releases the previous render texture before replacing it; a tile with no texture, or
            // a texture that is not a RenderTexture, skips the release.
            var oldTex = tile.tileTexture.texture as RenderTexture;
            if (oldTex != null)
            {
                oldTex.Release();
            }
            tile.tileTexture.texture = newTex;

            // Locked only when the tile is VIP and the user has no VIP subscription.
            bool locked = tileInfo.IsVIP && !_userModel.IsVIPSubscribed;
            tile.SetVIPState(locked);

            TileState tileState = GameLogic.instance.GameModel.GetTileState(map.Name, x, z);
            PopulateDecorationsFields(tileState, tileInfo);
        }

        private void PopulateDecorationsFields(TileState tileState, TileMapData levelData)
        {
            // Seeds decorations once: if the state already has any, the scan is skipped, so
            // repeated loads add no duplicates; a state left empty is rescanned each time.
            if (tileState.Decorations.Count > 0)
                return;

            for (int y = DecorationLevelHeight; y < levelData.Height; y++)
            {
                for (int x = 0; x < levelData.Width; x++)
                {
                    for (int z = 0; z < levelData.Depth; z++)
                    {
                        // A cell counts as a decoration only when BlockManager returns data for
                        // its block Id.
                        int id = levelData._blocks[x, y, z].Id;
                        if (BlockManager.instance.GetBlockData(id) != null)
                        {
                            tileState.AddDecoration(new Vector3Int(x, y, z));
                        }
                    }
                }
            }

            tileState.CalculateSumDecorationsCost(levelData.DecorationCost);
        }

        public void CheckHarvestingPins()
        {
            foreach (KeyValuePair<Vector2Int, TileView> item in _worldTilesDic)
            {
                TileView tileView = item.Value;
                TileState tileState = GameLogic.instance.GameModel.GetTileStateInCurrentMap(item.Key);
            }
        }

        public void AnimateAllHarvestingCoins()
        {
            foreach (KeyValuePair<Vector2Int, TileView> item in _worldTilesDic)
            {
                TileView tileView = item.Value;
                TileState tileState = GameLogic.instance.GameModel.GetTileStateInCurrentMap(item.Key);
            }
        }

        /// <summary>
        /// (x,y) -> x - is column, y - is row
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public TileView GetTileByCoord(int x, int y)
        {     
            // Linear scan of all tiles rather than a keyed lookup; with no match, FirstOrDefault
            // returns a default pair whose Value is null.
            return _worldTilesDic.FirstOrDefault(coord => coord.Key.x == x && coord.Key.y == y).Value;
        }

        private void OnPointerDown(DraggbleObject tile)
        {
            // Ignored during panning or pinching so camera gestures are not taken as tile presses.
            if (Panner.IsPanning || PinchZoom.IsPinching) return;

            TilePointerDown.SafeInvoke(tile);
        }

        private void OnClicked(DraggbleObject tile)
        {
            if (Panner.IsPanning || PinchZoom.IsPinching) return;

            TileClicked.SafeInvoke(tile);
        }

        #region Misc

        protected override void InternalInit()
        {

        }

        protected override void InternalOnDestroy()
        {
            ClearTileListeners();
            ClearWorldTiles();
        }

        private void ClearTileListeners()
        {
            TileClicked = null;
            TilePointerDown = null;
        }

        private void ClearWorldTiles()
        {
            foreach (var veiw in _worldTilesDic)
            {
                // Skips tiles Unity has already destroyed, since Unity's null check reports them
                // as null.
                if (veiw.Value != null)
                {
                    Destroy(veiw.Value.gameObject);
                }
            }

            _worldTilesDic.Clear();
        }

        #endregion

    }
}
