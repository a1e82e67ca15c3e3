/*
 * Lets a tutorial press a block button by id and list the block buttons.
 */
using System.Collections.Generic;

using Game.Scripts.UI.Game;

namespace ColorGarden.TileBuilder
{
    public interface IBlockSelectorTutorial
    {
        void PressBlockWithId(int blockId);

        List<IBlockButtonTutorial> GetTileButtons();
    }
}
