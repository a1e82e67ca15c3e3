/*
 * Byte-backed block footprint sizes, one-by-one and two-by-two, numbered 0 and 1.
 */
namespace Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Types
{
    public enum BlockSizeType : byte
    {
        OneByOne,
        TwoByTwo
    }
}
