/*
 * Serializable record of one block cell: its id, an x and y offset, and an optional variation that
 * stays null unless set.
 */
namespace Game.BELBEREL_Engine.Scripts.Data
{
    [System.Serializable]
    public class BlockPlacementData
    {
        public const int FreeBlockWidth = 256;
        public const int FreeBlockHeight = 296;

        public int Id;
        public float XOffset;
        public float YOffset;
        public int? Variation;

        public BlockPlacementData(int id)
        {
            Id = id;
        }
    }
}
