/*
 * Tile builder view that can reset its position, optionally forced.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.TileBuilder
{
    public interface ITilerBuilderView : IView
    {
        void ResetPos(bool force);
    }
}
