/*
 * Serves tile images of the map set by StartMapRender, drawing each one at most once and caching
 * it until EndMapRender. On a cache miss, GetTileImage reads the tile's state from the game model
 * and its tile data from the stored map. It has TileMapDrawer draw a texture at _scale and copies
 * that texture into a new RenderTexture. StartMapRender must come before any GetTileImage call,
 * since the tile data is read from the stored map.
 */
using System.Collections.Generic;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using Game.BELBEREL_Engine.Scripts.Data;
using UnityEngine;

namespace ColorGarden
{
    /// <summary>
    /// Tile images of the loaded map, drawn by TileMapDrawer from each tile's state on first request
    /// and kept per map and coordinates until the map render ends.
    /// </summary>
    public class TileImageProvider : MonoSingleton<TileImageProvider>, ITileImageProvider
    {
        [SerializeField] private float _scale = 0.5f;

        /// <summary>
        /// Keyed by TileState.ToStringKey, so map "a" at coords (2, 3) is kept under "a_2_3".
        /// </summary>
        private readonly Dictionary<string, RenderTexture> _tileImages = new Dictionary<string, RenderTexture>();

        private MapData _map;

        public void StartMapRender(MapData map)
        {
            _map = map;
        }

        /// <summary>
        /// Releases every kept image, so the next map draws its tiles from their current state.
        /// </summary>
        public void EndMapRender()
        {
            foreach (RenderTexture image in _tileImages.Values)
            {
                image.Release();
            }

            _tileImages.Clear();
            _map = null;
        }

        public RenderTexture GetTileImage(string mapId, int x, int z)
        {
            return GetTileImage(mapId, new Vector2Int(x, z));
        }

        public RenderTexture GetTileImage(string mapId, Vector2Int coords)
        {
            string key = TileState.ToStringKey(mapId, coords);
            if (!_tileImages.TryGetValue(key, out RenderTexture image))
            {
                TileState tileState = GameLogic.instance.GameModel.GetTileState(mapId, coords);
                image = Render(tileState, _map._tiles[coords.x, coords.y]);
                _tileImages.Add(key, image);
            }

            return image;
        }

        private RenderTexture Render(TileState tileState, TileMapData tileData)
        {
            Texture2D texture = TileMapDrawer.GenerateTileStateTexture(tileState, tileData, _scale).texture;
            var image = new RenderTexture(texture.width, texture.height, 24);

            // The copy draws into the image as the active target; the matrix push and pop and the
            // reset to null leave later rendering as it was.
            RenderTexture.active = image;
            GL.PushMatrix();
            GL.LoadPixelMatrix(0, texture.width, texture.height, 0);
            Graphics.DrawTexture(new Rect(0, 0, texture.width, texture.height), texture, null);
            GL.PopMatrix();
            RenderTexture.active = null;

            // Once copied, the drawn texture is no longer needed.
            Destroy(texture);
            return image;
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
            EndMapRender();
        }
    }
}
