/*
 * Uses the same cost test as the three-star rule but returns 2 stars when paid coins exceed the
 * cost of the remaining blocks and 1 otherwise, so it never drops below 1. Example: cost 50 and 3
 * blocks total 150; 149 coins give 1 star.
 */
using UnityEngine;

namespace Game.Scripts.Game.RecommendLevel
{
    public class SecondRecommendedStar : IRecommendWay
    {
        private readonly double _currentPaidCoinsAmount;
        private readonly long _decorationCost;
        private readonly int _maxRecommendedStars = 2;

        public SecondRecommendedStar(double currentPaidCoinsAmount, long decorationCost)
        {
            _currentPaidCoinsAmount = currentPaidCoinsAmount;
            _decorationCost = decorationCost;
        }

        public int RecommendedStarsAmount { get; set; }

        public void CalculateRecommendedStars(int remainingBlocks)
        {
            long remainingBlocksTotalCost = _decorationCost * remainingBlocks;
            RecommendedStarsAmount = remainingBlocksTotalCost < _currentPaidCoinsAmount ? _maxRecommendedStars : 1;
        }
    }
}
