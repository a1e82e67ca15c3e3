/*
 * String constants shared across the game: a key for the tutorial start date, labels naming what
 * triggered an energy, coin or popup action, and a key for the terms agreement.
 */
namespace ColorGarden
{
    public static class AppConstants
    {
        public const string TutorialStartDateKey = "TutorialStartDate";

        public const string TriggeredByOutOfEnergy = "OutOfEnergy";
        public const string TriggeredByOutOfCoins = "OutOfCoins";
        public const string TriggeredByCollectHarvest = "CollectHarvest";
        public const string TriggeredByBoughVIP = "BoughtVIPSubscription";

        /// <summary>
        /// These two use a "Popup/Action" path form, unlike the single-word triggers above.
        /// </summary>
        public const string TriggeredByRefillOutOfEnergy = "OutOfEnergyPopup/RefillClicked";
        public const string TriggeredByRefillOutOfCoins = "OutOfCoinsPopup/RefillClicked";

        public const string TriggeredByRVClaimCoins = "RV Claim Coins";
        public const string TriggeredByRVClaimEnergy = "RV Claim Energy";

        public const string TermsAgreement = "TermsPopup_TermsAgreement";
    }
}
