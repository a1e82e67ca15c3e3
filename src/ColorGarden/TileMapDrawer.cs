/*
 * Renders an isometric grid of blocks from a TileMapData into a Sprite. Each public generator
 * sizes a RenderTexture from the grid size, makes it the GL target with a pixel matrix in
 * BeginTileRendering, and paints every non-empty block with Graphics.DrawTexture in a fixed loop
 * order, so later blocks cover earlier ones. EndTileRendering then restores GL state, and the
 * pixels are copied into a Texture2D. Block ids are looked up in the container passed to
 * SetBlockContainer, which must be called before either generator. The state variant also scales
 * the output and greys out blocks not present in a TileState.
 */
using Game.BELBEREL_Engine.Scripts.Data;
using UnityEngine;

namespace ColorGarden
{
    public static class TileMapDrawer
    {
        /// <summary>
        /// Default block size only; DrawBlock replaces both values with the size of the chosen
        /// sprite's texture.
        /// </summary>
        private const int BlockWidth = 256;
        private const int BlockHeight = 296;

        /// <summary>
        /// Pixel step per grid unit: x and z each move 128 across, and x, z and twice y each move
        /// 74 up or down.
        /// </summary>
        private const int BlockDeltaX = 128;
        private const int BlockDeltaY = 74;

        /// <summary>
        /// Shared by all draws and indexed by block id, so it must hold an entry for every id a
        /// grid uses, including Cylinder for the state view.
        /// </summary>
        private static BlockContainerData _containerData;

        public static void SetBlockContainer(BlockContainerData containerData)
        {
            _containerData = containerData;
        }

        public static Sprite GenerateTileStateTexture(TileState tileState, TileMapData tileData, float scale = 1)
        {
            var dimensions = GetTilePixelDimensions(tileData, scale);
            // The size already includes scale, so scale 0.5 halves both sides; 24 is the depth
            // buffer bit count.
            RenderTexture texture = new RenderTexture(dimensions.x, dimensions.y, 24);

            BeginTileRendering(texture, dimensions, scale);
            // Drawn at scale 1 coordinates: the matrix set above does the scaling.
            DrawTileStateTexture(tileState, tileData, GetTilePixelDimensions(tileData, 1));
            EndTileRendering();

            Texture2D tex = new Texture2D(
                                           texture.width,
                                           texture.height,
                                           TextureFormat.ARGB32,
                                           false,
                                           false);
            // ReadPixels copies from the active render texture, which EndTileRendering has just
            // cleared, so it is set again here.
            RenderTexture.active = texture;
            tex.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
            tex.Apply();
            RenderTexture.active = null;

            // Only the render texture is freed; the returned sprite keeps the Texture2D.
            Object.Destroy(texture);

            // Pivot at the centre, 100 pixels per unit, and a quad mesh rather than a tight
            // outline.
            return Sprite.Create(tex, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2, 100f, 0, SpriteMeshType.FullRect);
        }

        public static Sprite GenerateTileFullTexture(TileMapData tileData)
        {
            var dimensions = GetTilePixelDimensions(tileData, 1);
            RenderTexture texture = new RenderTexture(dimensions.x, dimensions.y, 24);

            BeginTileRendering(texture, dimensions, 1);
            DrawTileCompleteTexture(tileData, dimensions);
            EndTileRendering();

            Texture2D tex = new Texture2D(
                                           texture.width,
                                           texture.height,
                                           TextureFormat.ARGB32,
                                           false,
                                           false);
            RenderTexture.active = texture;
            tex.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
            tex.Apply();
            RenderTexture.active = null;

            Object.Destroy(texture);

            // Default pivot and pixels-per-unit apart from the centre pivot, unlike the state
            // variant.
            return Sprite.Create(tex, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2);
        }

        private static Vector2Int GetTilePixelDimensions(TileMapData tileData, float scale)
        {
            // Example: Width 2, Depth 3, Height 1 at scale 1 gives x = 5 × 128 = 640 and y = (5 +
            // 2) × 74 = 518; the int cast truncates, so a fractional result rounds down.
            float x = (tileData.Width + tileData.Depth) * BlockDeltaX * scale;
            float y = (tileData.Width + tileData.Depth + tileData.Height * 2) * BlockDeltaY * scale;
            return new Vector2Int((int) x, (int) y);
        }

        private static void DrawTileCompleteTexture(TileMapData tileData, Vector2Int dimensions)
        {
            var height = tileData.Height - 1;
            var yMin = 0; 
            // x runs down while z and y run up; since each DrawTexture paints over earlier ones,
            // this order decides which blocks overlap which.
            for (int x = tileData.Width - 1; x >= 0; x--)
            {
                for (int z = 0; z < tileData.Depth; z++)
                {
                    for (int y = yMin; y <= height; y++)
                    {
                        var id = tileData.GetBlockId(x, y, z);
                        // Id 0 marks an empty cell.
                        if (id == 0)
                            continue;

                        BlockData block = _containerData._blocks[id];

                        DrawBlock(x, y, z, tileData, dimensions, block);
                    }
                }
            }
        }

        private static void DrawTileStateTexture(TileState tileState, TileMapData tileData, Vector2Int dimensions)
        {
            var height = tileData.Height - 1;
       
            var yMin = 0;
            for (int x = tileData.Width - 1; x >= 0; x--)
            {
                for (int z = 0; z < tileData.Depth; z++)
                {
                    for (int y = yMin; y <= height; y++)
                    {
                        var id = tileData.GetBlockId(x, y, z);
                        // Empty cells above the ground layer are skipped; an empty ground cell is
                        // drawn as a Cylinder block, so the bottom layer is always filled.
                        if (id == 0 && y!=0)
                            continue;
                        if(id==0)
                         id = (int) BlockType.Cylinder;
                        BlockData block = _containerData._blocks[id];

                        // Blocks listed in the state keep colour through Greyscaler-Off; every
                        // other block uses Greyscaler-On. The material is loaded from Resources
                        // once per block.
                        if (tileState.ContainsBlock(new Vector3Int(x, y, z)))
                        {
                            DrawBlock(x, y, z, tileData, dimensions, block, Resources.Load<Material>("Materials/Greyscaler-Off"));

                        }
                        else
                        {
                            DrawBlock(x, y, z, tileData, dimensions, block, Resources.Load<Material>("Materials/Greyscaler-On"));

                        }
                    }
                }
            }
        }

        private static void DrawBlock(
            int x, int y, int z,
            TileMapData tileData,
            Vector2Int dimensions,
            BlockData blockData,
            Material mat = null)
        {
            int blockPixelHeight = BlockHeight;
            int blockPixelWidth = BlockWidth;

            const int baseOffset = 0;

            Texture2D texture = null;

            // The sprite comes from GetRandomSprite and its whole texture is drawn, not only the
            // sprite rect.
            texture = blockData.GetRandomSprite().texture;
            blockPixelHeight = texture.height;
            blockPixelWidth = texture.width;

            var block = tileData.GetBlock(x, y, z);
            float xOffset = block.XOffset;
            float yOffset = block.YOffset;

            // Example: x 1, y 0, z 0, Depth 3, no offsets: pixelX = 128 and pixelY = (1 + 3 − 0 −
            // 1) × 74 = 222, measured up from the bottom edge.
            float pixelX = (x + z) * BlockDeltaX + xOffset;
            float pixelY = (x + tileData.Depth - z - 1 + y * 2) * BlockDeltaY + baseOffset + yOffset;

            // Converts to the top-down pixel matrix: with a 518-pixel canvas and a 296-pixel
            // texture, 518 − 296 − 222 = 0, so that block touches the top.
            pixelY = dimensions.y - blockPixelHeight - pixelY;
            Graphics.DrawTexture(
                                 new Rect(pixelX, pixelY, blockPixelWidth, blockPixelHeight),
                                 texture, mat);
       
        }

        private static void EndTileRendering()
        {
            // Undoes the push in BeginTileRendering; the two must always be paired.
            GL.PopMatrix();
            RenderTexture.active = null;
        }

        private static void BeginTileRendering(RenderTexture texture, Vector2Int dimensions, float scale)
        {
            RenderTexture.active = texture;
            GL.PushMatrix();
            // Origin top-left with one unit per pixel of the unscaled canvas; the modelview scale
            // then shrinks or grows every draw.
            GL.LoadPixelMatrix(0, dimensions.x, dimensions.y, 0);
            GL.modelview *= Matrix4x4.Scale(Vector3.one * scale);
        }
    }
}
