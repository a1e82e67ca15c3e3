/*
 * Tile inventory for analytics: write-only map ids, a SetTileInventory step, and a container
 * chosen by the isNecessary flag.
 */
using System.Collections.Generic;

namespace ColorGarden.Initialization.Service.Analytics.Models
{
    public interface ITileInventoryModel
    {
        List<string> IdMaps { set; }
        TileInventoryContainer GetTileInventoryAnalyticField(bool isNecessary);
        void SetTileInventory();
    }
}
