/*
 * Reads a map JSON from a text asset, counts block names per vertical layer, and logs the result
 * as JSON. Every cell of the map's 2D tile grid gets its own three-layer tally. A map-wide tally
 * sums the same counts across all tiles. Block ids are resolved to names through the block
 * library, and ids with no match are skipped. It runs from the component's context menu, and its
 * output goes only to the console log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using MideRel.Utils;
using UnityEngine;

namespace ColorGarden.JsonBuilder
{
	public class JsonBlocksBuilder : MonoBehaviour
	{
		public TextAsset _mapToBuild;
		public global::Game.BELBEREL_Engine.Scripts.EtoE2Migration.BlocksLib _blocksLib;

		[ContextMenu("Build Json")]
		public void Do()
		{
			MapData mapData = JsonUtil.Deserialize<MapData>(_mapToBuild.text);

			JsonOutput output = new JsonOutput();

			output.AllBlocksForMap1= new BlocksInMap[] {
				new BlocksInMap(){Layer=1},
				new BlocksInMap(){Layer=2},
				new BlocksInMap(){Layer=3},
				};

			output.AllLevelsBlocks = new List<BlocksInMap[]>();
			// One slot per tile, so a 3x4 grid yields 12 slots, each pre-filled with three empty
			// layers.
			var totalLevelCount = mapData._tiles.GetLength(0) * mapData._tiles.GetLength(1);
			for (int i = 0; i < totalLevelCount; i++)
			{      
				output.AllLevelsBlocks.Add(
				new BlocksInMap[] {
				new BlocksInMap(){Layer=1},
				new BlocksInMap(){Layer=2},
				new BlocksInMap(){Layer=3}
				});
			}
			
			Debug.Log(output.AllLevelsBlocks.Count);
			for (int i = 0; i<mapData._tiles.GetLength(0);i++)
			{
				for (int j = 0; j<mapData._tiles.GetLength(1);j++)
				{
					// Index is row times Depth plus column; with Depth 4, the tile at row 2,
					// column 1 lands at index 9.
					int levelIndex = i * mapData.Depth + j ;
					Debug.Log(levelIndex);
					// Replaces the placeholder slot with fresh empty layers before counting
					// starts.
					output.AllLevelsBlocks[levelIndex] = new BlocksInMap[] {
					new BlocksInMap(){Layer=1},
					new BlocksInMap(){Layer=2},
					new BlocksInMap(){Layer=3}};
				
					var level = output.AllLevelsBlocks[levelIndex];
					var mapTileData = mapData._tiles[i,j];
					for (int x = 0; x < mapTileData._blocks.GetLength(0); x++)
					{
						for (int y = 0; y<mapTileData._blocks.GetLength(1);y++)
						{
							for (int z = 0; z < mapTileData._blocks.GetLength(2); z++)
							{
								int blockId = mapTileData._blocks[x,y,z].Id;
								// Linear search of the library for every block cell.
								var block = _blocksLib.BlockList.FirstOrDefault(b=>b.Id==blockId);
								if (block!=null)
								{
									// The block's y coordinate picks the layer array, so y must
									// stay within 0 to 2 or the index runs past the three layers.
									var mapLayerBlocks = output.AllBlocksForMap1[y].Blocks;
									var levelBlocks = level[y].Blocks;
									// First sighting of a name inserts 0, so the increment below
									// always hits an existing key.
									if (!mapLayerBlocks.ContainsKey(block.Name))
									{
										mapLayerBlocks.Add(block.Name,0);
									}
									mapLayerBlocks[block.Name]++;
									if (!levelBlocks.ContainsKey(block.Name))
									{
										levelBlocks.Add(block.Name,0);
									}
									levelBlocks[block.Name]++;
								}
							}
						}
					}
				}
			}
			Debug.Log(JsonUtil.Serialize(output));
		}
	}

	public class JsonOutput
	{
		public BlocksInMap[] AllBlocksForMap1;
		public List<BlocksInMap[]> AllLevelsBlocks;
	}

	/// <summary>
	/// One layer's tally from block name to occurrence count; Layer holds a 1-based label while the
	/// array position that owns it is 0-based.
	/// </summary>
	public class BlocksInMap
	{
		public int Layer;
		public Dictionary<string, int> Blocks = new Dictionary<string, int>();
	}
}
