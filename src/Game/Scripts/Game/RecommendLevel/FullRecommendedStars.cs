/*
 * Recommends 3 stars when paid coins exceed the total cost of the remaining blocks, otherwise 0.
 * Example: cost 100 and 4 blocks total 400, so 500 coins give 3 stars, while exactly 400 gives 0
 * because the comparison is strict.
 */
using UnityEngine;

namespace Game.Scripts.Game.RecommendLevel
{
    public class FullRecommendedStars : IRecommendWay
    {
        private readonly double _currentPaidCoinsAmount;
        private readonly long _decorationCost;
        private readonly int _maxRecommendedStars = 3;

        public FullRecommendedStars(double currentPaidCoinsAmount, long decorationCost)
        {
            _currentPaidCoinsAmount = currentPaidCoinsAmount;
            _decorationCost = decorationCost;
        }

        public int RecommendedStarsAmount { get; set; }

        public void CalculateRecommendedStars(int remainingBlocks)
        {
            var remainingBlocksTotalCost = _decorationCost * remainingBlocks;
            RecommendedStarsAmount = remainingBlocksTotalCost < _currentPaidCoinsAmount ? _maxRecommendedStars : 0;
        }
    }
}
