/*
 * Plain data for one selector button: its block, completion state and price.
 */
namespace ColorGarden.TileBuilder
{
    public class BlockButtonInfo
    {
        public global::BlockData BlockData { get; set; }
        public bool IsCompleted { get; set; }
        public long Price { get; set; }
    }
}
