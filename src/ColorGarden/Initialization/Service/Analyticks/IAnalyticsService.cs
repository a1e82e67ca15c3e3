/*
 * Declares one void method per analytics event, so callers get no result or completion back. The
 * events cover energy changes, map unlocks, GDPR acceptance, tile start and play, tutorial end,
 * store popups, ads and rewarded claims, session start and end, and popup open and close.
 * InAppItemResourceType separately names two in-app resource kinds.
 */
using ColorGarden.Initialization.Service.Analytics;

namespace ColorGarden.Initialization.Service.Analyticks
{
    public enum InAppItemResourceType
    {
        Coins,
        Packs
    }
    
    public interface IAnalyticsService
    {
        void SendEnergyUpdateEvent(string energyType, string triggeredBy, int energyAmount);
        void SendMapUnlockEvent(string mapId);
        void SendAcceptGDPREvent(string privacyPolicyLink, string termOfuseLink, int gdprVersion);
        void SendTilePlayedEvent(TilePlayedAnalytics tilePlayedAnalytics);
        void SendTileStartedEvent(TileStartedEventData tileStartedEventData);
        void SendTutorialFinishedEvent(double tutorialLength);
        void SendPurchaseStorePopupEvent(AnalyticsPurchaseStorePopupAction popupAction, PurchaseStoreType purchaseStoreType, string triggeredBy);
        void SendAdShownEvent();
        void SendAdClickedEvent();
        void SendRVShownEvent(string triggeredBy);
        void SendRVCompletedEvent(string triggeredBy, long extraRewardValue, string rewardType);
        void SendSessionStartEvent(TileInventoryContainer tileInventoryContainer);
        /// <summary>
        /// waitTime defaults to 0; both containers are TileInventoryContainer, the type
        /// ITileInventoryModel.GetTileInventoryAnalyticField returns for either isNecessary value.
        /// </summary>
        void SendSessionEndEvent(TileInventoryContainer tileInventoryContainer, TileInventoryContainer necessaryTileInventoryContainer, float waitTime = 0f);
        void SendPopupOpenedEvent(string triggeredBy, bool isPushed = false);
        void SendPopupClosedEvent();
    }

}
