using System;
using System.Collections.Generic;
using System.Linq;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.BELBEREL_Engine.Scripts.EtoE2Migration;
using ColorGarden;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// The tile builder's blocks: the block metadata from the block library, and the block views of
    /// the tile being coloured, laid out as the tile image draws them. Only a tap on an uncoloured
    /// block of the selected type is passed on.
    /// </summary>
    public class BlockManager : MonoSingleton<BlockManager>
    {
        private const int BlockDeltaX = 128;
        private const int BlockDeltaY = 74;

        [SerializeField] private BlocksLib _blocksLib;
        [SerializeField] private RectTransform _blocksContainer;
        [SerializeField] private TileBlockView _blockPrefab;

        public event Action<DraggbleObject> BlockPointerDown;
        public event Action<DraggbleObject> BlockClicked;

        private readonly List<TileBlockView> _blocks = new List<TileBlockView>();

        private int _selectedBlockId;
        private DraggbleObject _pressedBlock;

        public List<BlockData> BlocksMetadata => _blocksLib.BlockList;

        public List<TileBlockView> Blocks => _blocks;

        /// <summary>
        /// Null for an empty cell (id 0) or an id the library does not hold.
        /// </summary>
        public BlockData GetBlockData(int id)
        {
            return BlocksMetadata.FirstOrDefault(b => b.Id == id);
        }

        public void Show(bool visible)
        {
            _blocksContainer.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Replaces the blocks with those of this tile, back to front so nearer blocks cover the
        /// farther ones; coloured blocks come from the tile state, and rows above the one being
        /// coloured stay hidden.
        /// </summary>
        public void BuildAllBlocksForTile(TileMapData tileData, TileState tileState)
        {
            ClearBlocks();
            _selectedBlockId = 0;

            float centerX = (tileData.Width + tileData.Depth) * BlockDeltaX / 2f;
            float centerY = (tileData.Width + tileData.Depth + tileData.Height * 2) * BlockDeltaY / 2f;

            for (int x = tileData.Width - 1; x >= 0; x--)
            {
                for (int z = 0; z < tileData.Depth; z++)
                {
                    for (int y = 0; y < tileData.Height; y++)
                    {
                        BlockPlacementData placement = tileData.GetBlock(x, y, z);
                        BlockData blockData = GetBlockData(placement.Id);
                        if (blockData == null)
                            continue;

                        var coord = new Vector3Int(x, y, z);
                        bool isColored = tileState.ContainsBlock(coord);

                        TileBlockView block = Instantiate(_blockPrefab, _blocksContainer);
                        block.name = $"Block[{x},{y},{z}]";
                        block.transform.localPosition = new Vector3(
                            (x + z) * BlockDeltaX + placement.XOffset - centerX,
                            (x + tileData.Depth - z - 1 + y * 2) * BlockDeltaY + placement.YOffset - centerY, 0);
                        block.Initialize(blockData, coord, isColored);
                        block.gameObject.SetActive(y <= tileState.CompletedHight);
                        block.Clicked += OnBlockClicked;
                        block.PointerDown += OnBlockPointerDown;
                        _blocks.Add(block);
                    }
                }
            }
        }

        public void SetRowVisibility(int height, bool visible)
        {
            foreach (TileBlockView block in _blocks.Where(b => b.Coord.y == height))
            {
                block.gameObject.SetActive(visible);
            }
        }

        /// <summary>
        /// Makes blocks of this id the ones a tap colours.
        /// </summary>
        public void ActivateTilesByType(int blockId)
        {
            _selectedBlockId = blockId;
        }

        public void HighlightTilesByType(int blockId)
        {
            foreach (TileBlockView block in _blocks)
            {
                block.SetHighlight(block.Id == blockId && !block.IsColored);
            }
        }

        /// <summary>
        /// True when no block of this id is left uncoloured on this row.
        /// </summary>
        public bool IsCompletedBlock(int blockId, int height)
        {
            return !_blocks.Any(b => b.Id == blockId && b.Coord.y == height && !b.IsColored);
        }

        /// <summary>
        /// Called once a block of this id on this row is coloured; true when it was the row's last.
        /// Only uncoloured blocks are passed on to be coloured, so each block counts once.
        /// </summary>
        public bool ReduceRequirementOfType(int blockId, int height)
        {
            return IsCompletedBlock(blockId, height);
        }

        /// <summary>
        /// Taps every uncoloured block of the row, whatever type is selected.
        /// </summary>
        public void ColorHoleLayerForDebug(int height)
        {
            foreach (TileBlockView block in _blocks.Where(b => b.Coord.y == height && !b.IsColored).ToList())
            {
                BlockClicked?.Invoke(block);
            }
        }

        private bool IsSelectable(DraggbleObject draggbleObject)
        {
            var block = (TileBlockView) draggbleObject;
            return block.Id == _selectedBlockId && !block.IsColored;
        }

        /// <summary>
        /// A tap passes on its press, and its click only when the press was not passed on: under
        /// Unity a popup opened by the press takes the release.
        /// </summary>
        private void OnBlockClicked(DraggbleObject block)
        {
            bool wasPressed = block == _pressedBlock;
            _pressedBlock = null;
            if (!wasPressed && IsSelectable(block))
            {
                BlockClicked?.Invoke(block);
            }
        }

        private void OnBlockPointerDown(DraggbleObject block)
        {
            if (IsSelectable(block))
            {
                _pressedBlock = block;
                BlockPointerDown?.Invoke(block);
            }
        }

        private void ClearBlocks()
        {
            foreach (TileBlockView block in _blocks)
            {
                if (block != null)
                {
                    Destroy(block.gameObject);
                }
            }

            _blocks.Clear();
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
            BlockClicked = null;
            BlockPointerDown = null;
        }
    }
}
