/*
 * Stores a block grid as a three-dimensional array indexed x, y, z, where y runs up to Height and
 * z up to Depth, together with per-map settings such as costs and rewards. GenerateNewTile builds
 * a grid in which every cell holds a placement with id 0. The getters and setters index that array
 * directly, so coordinates outside the bounds throw. GetTileBlocksOrdered reads one horizontal
 * layer and turns its non-zero ids into groups of metadata taken from BlockManager.
 */
using Assets.Scripts;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    [System.Serializable]
    public class TileMapData
    {
        public int Order;
        public int Width;
        public int Depth;
        public int Height;

        [JsonProperty]
        public BlockPlacementData[,,] _blocks;

        public bool IsVIP;

        public int EnergyCost;

        public long DecorationCost;

        public int[] HarvestingRewards;

        public const int DECORATION_HEIGHT = 2;

        public int GetBlockId(Vector3Int coordinate)
        {
            return GetBlockId(coordinate.x, coordinate.y, coordinate.z);
        }

        /// <summary>
        /// For one y layer, looks up the metadata of each cell with a non-zero id. It then sorts
        /// non-decoration entries before decoration ones, non-VIP before VIP, then by id, and
        /// groups by id; GroupBy keeps first-appearance order, so the groups follow that sort.
        /// Example: ids 7, 3, 7 with none decorative yield group 3 with one entry, then group 7
        /// with two.
        /// </summary>
        public List<IGrouping<int, BlockData>> GetTileBlocksOrdered(int yHeight)
        {
            var blocksList = new List<BlockData>();

            for (int x = 0; x < Width; x++)
            {
                for (int z = 0; z < Depth; z++)
                {
                    var block = _blocks[x, yHeight, z];
                    if (block.Id != 0)
                    {
                        // First throws if an id has no entry in the metadata list; id 0 counts as
                        // an empty cell and is never looked up.
                        var blockData = BlockManager.instance.BlocksMetadata.First(b => b.Id == block.Id);
                        blocksList.Add(blockData);
                    }
                }
            }

            return blocksList
                                       .OrderBy(b => b.IsDecoration)
                                       .ThenBy(b => b.IsVIP)
                                       .ThenBy(b => b.Id)
                                       .GroupBy(b => b.Id).ToList();
        }

        public BlockPlacementData GetBlock(Vector3Int coords)
        {
            return _blocks[coords.x, coords.y, coords.z];
        }

        public BlockPlacementData GetBlock(int x, int y, int z)
        {
            return _blocks[x, y, z];
        }

        public int GetBlockId(int x, int y, int z)
        {
            return _blocks[x, y, z].Id;
        }

        public void SetBlockId(int id, Vector3Int coordinate)
        {
            SetBlockId(id, coordinate.x, coordinate.y, coordinate.z);
        }

        /// <summary>
        /// A null cell is filled before the write, so this also works on grids not built by
        /// GenerateNewTile.
        /// </summary>
        public void SetBlockId(int id, int x, int y, int z)
        {
            if(_blocks[x, y, z] == null)
            {
                // A new cell is built with its z argument as id; the next line then sets the real
                // id.
                _blocks[x, y, z] = new BlockPlacementData(z);
            }

            _blocks[x, y, z].Id = id;
        }

        public static TileMapData GenerateNewTile(int width, int depth, int height, int defaultBlock = 1)
        {
            TileMapData tile = new TileMapData
            {
                Depth = depth,
                Height = height,
                Width = width,
                _blocks = new BlockPlacementData[width, height, depth]
            };

            try
            {
                for (int i = 0; i < width; i++) // x
                {
                    for (int j = 0; j < height; j++) // y
                    {
                        for (int z = 0; z < depth; z++)
                        {
                            tile._blocks[i, j, z] = new BlockPlacementData(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            return tile;
        }
    }
}
