/*
 * Animated block selector that builds buttons from BlockButtonInfo, selects blocks or marks them
 * completed by int id, reports clicks by id, and can be cleaned.
 */
using System;
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.TileBuilder
{
    public interface IBlockSelector : IAnimatedView
    {
        event Action<int> BlockButtonClicked;
        void SetButtons(List<BlockButtonInfo> buttonsInfos);
        void SelectButton(int blockId);
        void MarkCompleted(int blockId);
        void Clean();
    }
}
