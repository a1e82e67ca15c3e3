using System.Collections.Generic;

/// <summary>
/// How many blocks of each name a tile still lacks, as the tile played event reports it.
/// </summary>
public class MissingBlocks
{
    public Dictionary<string, int> MapTilesInventoryDictionary = new Dictionary<string, int>();

    public void AddMapTile(string blockName)
    {
        MapTilesInventoryDictionary.TryGetValue(blockName, out int count);
        MapTilesInventoryDictionary[blockName] = count + 1;
    }
}
