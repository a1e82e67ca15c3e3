/*
 * Plain model of a block with a type, a count and a name.
 */
namespace Game.Scripts.Data
{
    public class BlockModel
    {
        public int Type { get; set; }
        public int Count { get; set; }
        public string Name { get; set; }
    }
}
