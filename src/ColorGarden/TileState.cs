using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ColorGarden
{
    /// <summary>
    /// What is kept of one tile of a map: the blocks coloured so far, the rows completed, stars,
    /// harvest and the coins its decorations cost.
    /// </summary>
    [Serializable]
    public class TileState
    {
        public string MapId;
        public Coords2D Coords;

        public int EarnedStars;

        /// <summary>
        /// Harvest coins this tile adds per harvest period, summed from the earned stars' rewards.
        /// </summary>
        public int StarsHarvestingAmount;

        public bool IsBoughtByEnergy;
        public bool DidShare;

        /// <summary>
        /// Rows finished so far, which is also the row being coloured; equal to the tile's height
        /// once every row is done.
        /// </summary>
        public int CompletedHight;

        public double CoinsSpent;
        public long SumDecorationsCost;

        public List<Vector3Int> BlocksAlreadyDrawn = new List<Vector3Int>();

        /// <summary>
        /// Coordinates of the blocks above the ground rows.
        /// </summary>
        public List<Vector3Int> Decorations = new List<Vector3Int>();

        public static string ToStringKey(string mapId, Vector2Int coords)
        {
            return $"{mapId}_{coords.x}_{coords.y}";
        }

        public string GetTileStateKey()
        {
            return ToStringKey(MapId, new Vector2Int(Coords.x, Coords.y));
        }

        public bool ContainsBlock(Vector3Int coords)
        {
            return BlocksAlreadyDrawn.Contains(coords);
        }

        public void AddDecoration(Vector3Int coords)
        {
            Decorations.Add(coords);
        }

        public void CalculateSumDecorationsCost(long decorationCost)
        {
            SumDecorationsCost = Decorations.Count * decorationCost;
        }

        public List<Vector3Int> GetDecorationsAlreadyDrawn()
        {
            return Decorations.Where(ContainsBlock).ToList();
        }

        public List<Vector3Int> GetNecessaryDecorations()
        {
            return Decorations.Where(d => !ContainsBlock(d)).ToList();
        }

        public bool AllLevelsCompleted(int height)
        {
            return CompletedHight >= height;
        }

        public bool IsTileCompleted()
        {
            return EarnedStars >= Game.Scripts.Model.GameModel.MaxStarsAmount;
        }
    }

    /// <summary>
    /// A tile's column (x) and row (y) on its map.
    /// </summary>
    [Serializable]
    public class Coords2D
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// The player's tile states keyed by TileState.ToStringKey.
    /// </summary>
    [Serializable]
    public class TilesPersistency
    {
        public Dictionary<string, TileState> TileDictionary = new Dictionary<string, TileState>();

        /// <summary>
        /// Adds the tile or replaces the one kept under its key.
        /// </summary>
        public void AddTile(TileState tileState)
        {
            TileDictionary[tileState.GetTileStateKey()] = tileState;
        }

        public bool ContainsTile(string key)
        {
            return TileDictionary.ContainsKey(key);
        }

        public TileState GetTileState(string key)
        {
            TileDictionary.TryGetValue(key, out var tileState);
            return tileState;
        }
    }
}
