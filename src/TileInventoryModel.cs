/*
 * Builds per-map summaries of tile progress from the saved player progress, for analytics.
 * SetTileInventory clears six dictionaries, then for each map id in IdMaps it selects that map's
 * saved tiles and fills a reached entry and a necessary entry for stars, decorations and coins.
 * GetTileInventoryAnalyticField then wraps either the reached set or the necessary set in a
 * TileInventoryContainer for the session events. IdMaps must be set before SetTileInventory runs.
 */
using System.Collections.Generic;
using System.Linq;
using ColorGarden;
using ColorGarden.Initialization.Service.Analytics.Models;
using Newtonsoft.Json;

[JsonObject]
public class TileInventoryModel : ITileInventoryModel
{
    [JsonProperty]
    public Dictionary<string, List<int>> ReachedStarsDictionary = new Dictionary<string, List<int>>();      
    [JsonProperty]
    public Dictionary<string, List<int>> NecessaryStarsDictionary = new Dictionary<string, List<int>>();     
    [JsonProperty]
    public Dictionary<string, int> DrawnDecorationsDictionary = new Dictionary<string, int>();      
    [JsonProperty]
    public Dictionary<string, int> NecessaryDecorationsDictionary = new Dictionary<string, int>();     
    [JsonProperty]
    public Dictionary<string, double> CoinsSpentDictionary = new Dictionary<string, double>();      
    [JsonProperty]
    public Dictionary<string, double> NecessaryCoinsSpentDictionary = new Dictionary<string, double>();

    public List<string> IdMaps { get; set; }
    
    private const int MaxEarnedStars = 3;

    /// <summary>
    /// The container holds references to this model's dictionaries, not copies, so a later
    /// SetTileInventory clears and refills what an earlier container shows.
    /// </summary>
    public TileInventoryContainer GetTileInventoryAnalyticField(bool isNecessary)
    {
        return new TileInventoryContainer
        {
            StarsProperty = isNecessary ? NecessaryStarsDictionary : ReachedStarsDictionary,
            DecorationsProperty = isNecessary ? NecessaryDecorationsDictionary : DrawnDecorationsDictionary,
            CoinsSpentProperty = isNecessary ? NecessaryCoinsSpentDictionary : CoinsSpentDictionary
        };
    }

    public void SetTileInventory()
    {
        // Clearing comes first because the fill steps use Add, which throws on a map id left over
        // from a previous run.
        ClearData();
        
        TilesPersistency tilesPersistency = PlayerProgression.GetPlayerProgress().TilesPersistency;

        // A null IdMaps throws here, and a map id listed twice throws ArgumentException on its
        // second Add.
        foreach (var idMap in IdMaps)
        {
            // Every saved tile is scanned once per map id, so the cost grows with the number of
            // maps times the number of tiles.
            var tileStates = tilesPersistency.TileDictionary.Values.Where(x => x.MapId == idMap).ToList();

            GetReachedStars(idMap, tileStates);

            GetNecessaryStars(idMap, tileStates);

            GetDrawnDecorations(idMap, tileStates);

            GetNecessaryDecorations(idMap, tileStates);

            GetCoinsSpent(idMap, tileStates);

            GetNecessaryCoins(idMap, tileStates);
        }
    }

    private void GetReachedStars(string mapId, List<TileState> tileStates)
    {
        // A map with no saved tiles gets no star entry, unlike decorations and coins, which still
        // record 0.
        if (tileStates.Count > 0)
        {
            ReachedStarsDictionary.Add(mapId, tileStates.Select(t => t.EarnedStars).ToList());
        }
    }

    private void GetNecessaryStars(string mapId, List<TileState> tileStates)
    {
        if (tileStates.Count > 0)
        {
            // Stars still to earn per tile: earned stars of [3, 1, 0] give [0, 2, 3].
            NecessaryStarsDictionary.Add(mapId, tileStates.Select(t => MaxEarnedStars - t.EarnedStars).ToList());
        }
    }

    private void GetDrawnDecorations(string mapId, List<TileState> tileStates)
    {
        var drawnDecorations = 0;

        foreach (var tileState in tileStates)
        {
            drawnDecorations += tileState.GetDecorationsAlreadyDrawn().Count;
        }

        DrawnDecorationsDictionary.Add(mapId, drawnDecorations);
    }

    private void GetNecessaryDecorations(string mapId, List<TileState> tileStates)
    {
        var necessaryDecorations = 0;

        foreach (var tileState in tileStates)
        {
            necessaryDecorations += tileState.GetNecessaryDecorations().Count;
        }

        NecessaryDecorationsDictionary.Add(mapId, necessaryDecorations);
    }

    private void GetCoinsSpent(string mapId, List<TileState> tileStates)
    {
        double coinsSpent = 0;

        foreach (var tileState in tileStates)
        {
            coinsSpent += tileState.CoinsSpent;
        }

        CoinsSpentDictionary.Add(mapId, coinsSpent);
    }

    private void GetNecessaryCoins(string mapId, List<TileState> tileStates)
    {
        double necessaryCoins = 0;

        foreach (var tileState in tileStates)
        {
            // The remaining cost per tile is its decoration cost minus the coins spent, so a cost
            // of 50 with 20 spent adds 30 to the map total.
            necessaryCoins += tileState.SumDecorationsCost - tileState.CoinsSpent;
        }

        NecessaryCoinsSpentDictionary.Add(mapId, necessaryCoins);
    }
    private void ClearData()
    {
        ReachedStarsDictionary.Clear();
        NecessaryStarsDictionary.Clear();
        DrawnDecorationsDictionary.Clear();
        NecessaryDecorationsDictionary.Clear();
        CoinsSpentDictionary.Clear();
        NecessaryCoinsSpentDictionary.Clear();
    }
}
