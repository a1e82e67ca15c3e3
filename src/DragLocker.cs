/*
 * Resizes its own UI image so it covers the spread of a set of tile views plus a margin. The
 * hit-test threshold of 0.01 means pointer events land only where the image's alpha is above that
 * value.
 */
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image), typeof(RectTransform))]
public class DragLocker : MonoBehaviour
{
    [SerializeField] private float _lockArea;

    private void Start()
    {
        GetComponent<Image>().alphaHitTestMinimumThreshold = 0.01f;
    }

    public void calculateSizeOfLockArea(List<TileBlockView> tiles, Vector2Int tileSize)
    {
        // The bounds start at 0 rather than at the first tile, so the origin is always inside
        // them. For example, tiles at x 100 and 300 give minX 0 and maxX 300.
        var maxX = 0f;
        var minX = 0f;
        var maxY = 0f;
        var minY = 0f;
        foreach (var tile in tiles)
        {
            if (tile.transform.localPosition.x < minX)
            {
                minX = tile.transform.localPosition.x;
            }

            if (tile.transform.localPosition.x > maxX)
            {
                maxX = tile.transform.localPosition.x;
            }

            if (tile.transform.localPosition.y < minY)
            {
                minY = tile.transform.localPosition.y;
            }

            if (tile.transform.localPosition.y > maxY)
            {
                maxY = tile.transform.localPosition.y;
            }
        }

        // The width adds one full tile width. The height adds only half a tile height, using
        // integer division, so a tileSize.y of 75 adds 37.
        GetComponent<RectTransform>().sizeDelta =
            new Vector2(maxX - minX + tileSize.x + _lockArea, maxY - minY + tileSize.y / 2 + _lockArea);
    }
}
