/*
 * Runs the block selection panel for one level tile. It is started with a BlockSelectorData
 * argument, whose placement picks the tile map data that OnStart loads. Game events then drive the
 * panel: a layout change rebuilds the buttons for the new height and shows the panel, a completed
 * block marks its button, and a completed level hides the panel. A button click plays a sound and
 * sends premium blocks to a subscription popup for users without a subscription. Any other click
 * selects the button and activates and highlights the matching tiles through the BlockManager
 * singleton.
 */
using System.Collections.Generic;
using Assets.Scripts;
using ColorGarden.Lobby.Controllers;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Model;
using Infra.AudioManager;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    /// <summary>
    /// Start argument whose LevelPlacement x and y are passed as the two coordinates to
    /// GetCurrentTileData.
    /// </summary>
    public class BlockSelectorData
    {
	    public Vector2Int LevelPlacement { get; set; }

	    public BlockSelectorData(Vector2Int levelPlacement)
	    {
		    LevelPlacement = levelPlacement;
	    }
    }

    public class BlockSelectorController : ControllerBase
    {
	    private readonly IBlockSelector _blockSelector;
        private readonly IAudioManager _audioManager;

        private readonly GameModel _gameModel;

        private BlockSelectorData _data;
        /// <summary>
        /// SetBlockButtons reads this, so layout events are handled correctly only after OnStart
        /// has filled it.
        /// </summary>
        private TileMapData _tileData;
        private IUserModel _userModel;

        public BlockSelectorController(
            ControllerFactory controllerFactory, 
            IBlockSelector blockSelector,
            IUserModel userModel,
            IGameLogicView gameLogicView,
            IAudioManager audioManager) : base(controllerFactory)
        {
            _gameModel = gameLogicView.GameModel;
            _blockSelector = blockSelector;
            _userModel = userModel;
            _audioManager = audioManager;
        }

        protected override void SetArg(object arg)
        {
            // The as cast yields null for an argument of any other type, which leaves _data null.
            _data = arg as BlockSelectorData;
        }

        protected override void OnStart()
        {
            // SetArg has to supply a BlockSelectorData before start, otherwise _data is null here.
            _tileData = _gameModel.GetCurrentTileData(_data.LevelPlacement.x, _data.LevelPlacement.y);

            _blockSelector.SetActiveAnimated(true);
        }
        
        /// <summary>
        /// Reverses OnStart by hiding the panel, cleans the panel, and runs the base stop last.
        /// </summary>
        protected override void OnStop()
        {
            _blockSelector.SetActiveAnimated(false);
            _blockSelector.Clean();
            
            base.OnStop();
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            _blockSelector.BlockButtonClicked += BlockSelectorOnBlockButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            // Removes the same method that AddEventHandlers adds, so a restarted controller gets
            // one call per click, not several.
            _blockSelector.BlockButtonClicked -= BlockSelectorOnBlockButtonClicked;
            
            base.RemoveEventHandlers();
        }

        /// <summary>
        /// Each handled event returns false, so other controllers still receive it.
        /// </summary>
        protected override bool HandleEvent(object e)
        {
            if (e is LevelCompletedEvent)
            {
                _blockSelector.SetActiveAnimated(false);
                return false;
            }

            if (e is TileLayoutChangedEvent changedEvent)
            {
	            // The buttons are rebuilt for the new height before the panel is shown again.
	            SetBlockButtons(changedEvent.LayoutHeight);
	            _blockSelector.SetActiveAnimated(true);
                return false;
            }

            if (e is BlockCompletedEvent blockCompletedEvent)
            {
                _blockSelector.MarkCompleted(blockCompletedEvent.BlockId);
                return false;
            }

            return base.HandleEvent(e);
        }

        /// <summary>
        /// async void lets this event handler await the popup.
        /// </summary>
        private async void BlockSelectorOnBlockButtonClicked(int blockId)
        {
	        _audioManager.PlaySound("ButtonClicked", "TileBuilder", PlayType.OneShot);
	        // The IsVIP flag and Id on this data decide the rest of the handler.
	        BlockData blockData = BlockManager.instance.GetBlockData(blockId);
	        
	        // A premium block without a subscription opens the subscription popup and leaves the
	        // selection unchanged.
	        if (blockData.IsVIP && !_userModel.IsVIPSubscribed)
	        {
		        // The popup result is ignored, and the return keeps the current selection whatever
		        // the player chooses there.
		        await this.CreateAndAddController<VipPopupController, ControllerResultBase>("Pressed premium decoration");
		        return;
	        }
	        _blockSelector.SelectButton(blockId);
	        
	        // The tiles of the chosen type are activated and highlighted together with the button
	        // selection.
	        BlockManager.instance.ActivateTilesByType(blockData.Id);
	        BlockManager.instance.HighlightTilesByType(blockData.Id);
        }

        private void SetBlockButtons(int height)
        {
	        // Every block on layout height 2 or more costs the decoration cost, and lower blocks
	        // are free. For example, height 1 gives 0 and height 2 gives DecorationCost.
	        var legendaryBlockPrice = _tileData.DecorationCost;
	        var blockButtonDatas = new List<BlockButtonInfo>();
	        // Each grouping key is a block id, and one button is made per grouping in the order
	        // the tile data returns them.
	        var tileOrderedByHeight = _tileData.GetTileBlocksOrdered(height);
	        foreach (var grouping in tileOrderedByHeight)
	        {
		        var blockData = BlockManager.instance.GetBlockData(grouping.Key);
		        // Completion is checked per block id and height, so a block can be done at one
		        // height and not at another.
		        var isCompleted = BlockManager.instance.IsCompletedBlock(blockData.Id, height);
		        var price = height >= TileMapData.DECORATION_HEIGHT ? legendaryBlockPrice : 0;
		        var data = new BlockButtonInfo()
		                   {
			                   BlockData = blockData,
			                   IsCompleted = isCompleted,
			                   Price = price
		                   };
		        blockButtonDatas.Add(data);
	        }
	        // The full list goes to the selector in a single call.
	        _blockSelector.SetButtons(blockButtonDatas);
        }
    }
}
