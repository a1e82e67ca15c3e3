/*
 * Byte-backed list of six block categories, numbered from zero in declared order.
 */
namespace Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Types
{
    public enum BlockCategoryType : byte
    {
        Ground,
        Animals,
        People,
        Plants,
        Buildings,
        Objects
    }
}
