/*
 * Byte-backed block footprint sizes, one-by-one and two-by-two, numbered 0 and 1.
 */
namespace Game.BELBEREL_Engine.Scripts.Data.Types
{
    public enum BlockSizeType : byte
    {
        OneByOne,
        TwoByTwo
    }
}
