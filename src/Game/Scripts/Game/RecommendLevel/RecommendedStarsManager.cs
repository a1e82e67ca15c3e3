/*
 * Delegates star calculation to a settable strategy; RecommendStarsWay must be assigned before
 * either member is used.
 */
namespace Game.Scripts.Game.RecommendLevel
{
    public class RecommendedStarsManager
    {
        public IRecommendWay RecommendStarsWay { private get; set; }

        public int RecommendedStarsAmount => RecommendStarsWay.RecommendedStarsAmount;

        public void ExecuteRecommendWay(int remainingBlocks)
        {
            RecommendStarsWay.CalculateRecommendedStars(remainingBlocks);
        }
    }
}
