/*
 * Plain model pairing a name with an integer weight.
 */
namespace Game.Scripts.Data
{
    public class RecommendDrawTileModel
    {
        public string Name { get; set; }
        public int Weight { get; set; }
    }
}
