/*
 * Supplies a render texture for a tile, identified by map id and coordinates.
 */
using UnityEngine;

namespace ColorGarden
{
    public interface ITileImageProvider
    {
        RenderTexture GetTileImage(string mapId, Vector2Int coords);
    }
}
