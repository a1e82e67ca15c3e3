/*
 * Holds a recommended star count and a method that calculates it from remaining blocks.
 */
namespace Game.Scripts.Game.RecommendLevel
{
	public interface IRecommendWay
	{
		int RecommendedStarsAmount { get; set; }

		void CalculateRecommendedStars(int remainingBlocks);
	}
}
