/*
 * Each public Send method builds one event object with its own fields and hands it to Send, which
 * stamps the shared fields and passes it to AnalyticsManager. The counters and the session start
 * time live in this instance and begin at zero. A Shown event raises its ad counter, and the next
 * Clicked or Completed event reuses that number, which ties the pair together. Popup opens push
 * their trigger onto a stack, and closes pop it.
 */
using System.Collections.Generic;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Initialization.Service.Analyticks.Settings;
using ColorGarden.Player;
using Game.Scripts.Model;
using SimplifiedAnalytics.Core;
using UnityEngine;

namespace ColorGarden.Initialization.Service.Analyticks
{
    /// <summary>
    /// Sends each event through AnalyticsManager to the collector AnalyticsSettings names, with the
    /// common fields filled: event number, game id, user id, device, version, platform and, once the
    /// player's data is loaded, session index and balances.
    /// </summary>
    public class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// These labels go on the ad events; interstitials and rewarded videos are numbered by
        /// separate counters.
        /// </summary>
        private const string InterstitialAdType = "Interstitial";
        private const string RewardedVideoAdType = "RewardedVideo";

        private readonly AnalyticsSettings _settings;
        private readonly IUserModel _userModel;
        private readonly GameSession _gameSession;
        private readonly IAdvertisingIdProviderService _advertisingIdProviderService;
        private readonly AnalyticsManager _analyticsManager;

        /// <summary>
        /// Numbers every event sent, starting at 1.
        /// </summary>
        private int _eventNumber;
        private int _adNumber;
        private int _rewardedVideoNumber;
        /// <summary>
        /// Realtime seconds at the last session start. It is 0 until SendSessionStartEvent runs, so
        /// an end sent before any start measures from app launch.
        /// </summary>
        private float _sessionStartTime;
        /// <summary>
        /// Triggers of the popups still open, newest on top.
        /// </summary>
        private readonly Stack<string> _openPopupTriggers = new Stack<string>();

        public AnalyticsService(AnalyticsSettings settings, IUserModel userModel, GameSession gameSession,
            IAdvertisingIdProviderService advertisingIdProviderService)
        {
            _settings = settings;
            _userModel = userModel;
            _gameSession = gameSession;
            _advertisingIdProviderService = advertisingIdProviderService;
            // One manager, built once with the settings' timeout, retry count and endpoint, sends
            // every event.
            _analyticsManager = new AnalyticsManager(settings.Timeout, settings.RetryAmount, settings.EndpointUrl);
        }

        public void SendEnergyUpdateEvent(string energyType, string triggeredBy, int energyAmount)
        {
            Send(new AnalyticsEventEnergyUpdate
                { EnergyType = energyType, TriggeredBy = triggeredBy, EnergyAmount = energyAmount });
        }

        public void SendMapUnlockEvent(string mapId)
        {
            Send(new AnalyticsEventMapUnlock { MapId = mapId });
        }

        public void SendAcceptGDPREvent(string privacyPolicyLink, string termOfuseLink, int gdprVersion)
        {
            Send(new AnalyticsEventAcceptGDPR
                { PrivacyPolicyLink = privacyPolicyLink, TermsOfUseLink = termOfuseLink, GdprVersion = gdprVersion });
        }

        public void SendTilePlayedEvent(TilePlayedAnalytics tilePlayedAnalytics)
        {
            Send(new AnalyticsEventTilePlayed { TilePlayedAnalytics = tilePlayedAnalytics });
        }

        public void SendTileStartedEvent(TileStartedEventData tileStartedEventData)
        {
            Send(new AnalyticsEventTileStarted { TileStartedEventData = tileStartedEventData });
        }

        public void SendTutorialFinishedEvent(double tutorialLength)
        {
            Send(new AnalyticsEventTutorialFinished { TutorialLength = tutorialLength });
        }

        public void SendPurchaseStorePopupEvent(AnalyticsPurchaseStorePopupAction popupAction,
            PurchaseStoreType purchaseStoreType, string triggeredBy)
        {
            Send(new AnalyticsEventPurchaseStorePopup
                { PopupAction = popupAction, StoreType = purchaseStoreType, TriggeredBy = triggeredBy });
        }

        public void SendAdShownEvent()
        {
            // Pre-increment, so the first interstitial shown is number 1.
            Send(new AnalyticsEventAdShown { adNumber = ++_adNumber, adType = InterstitialAdType });
        }

        public void SendAdClickedEvent()
        {
            // No increment here: a click carries the number of the last interstitial shown, or 0
            // if none was shown.
            Send(new AnalyticsEventAdClicked { adNumber = _adNumber, adType = InterstitialAdType });
        }

        public void SendRVShownEvent(string triggeredBy)
        {
            // Pre-increment, so the first rewarded video is number 1.
            Send(new AnalyticsEventRVShown
                { AdNumber = ++_rewardedVideoNumber, AdType = RewardedVideoAdType, TriggeredBy = triggeredBy });
        }

        public void SendRVCompletedEvent(string triggeredBy, long extraRewardValue, string rewardType)
        {
            // Uses the number of the last rewarded video shown, pairing completion with its
            // SendRVShownEvent.
            Send(new AnalyticsEventRVCompleted
            {
                AdNumber = _rewardedVideoNumber, AdType = RewardedVideoAdType, TriggeredBy = triggeredBy,
                RewardValue = extraRewardValue, RewardType = rewardType
            });
        }

        public void SendSessionStartEvent(TileInventoryContainer tileInventoryContainer)
        {
            // Realtime, not scaled time, so pausing or changing the time scale does not change the
            // measured length.
            _sessionStartTime = Time.realtimeSinceStartup;
            // Each start counts a session; every event after it carries the new number.
            _userModel.SessionIndex++;
            Send(new AnalyticsEventStartSession { TileInventoryContainer = tileInventoryContainer });
        }

        /// <summary>
        /// The session's length is the seconds since its start event, less waitTime.
        /// </summary>
        public void SendSessionEndEvent(TileInventoryContainer tileInventoryContainer,
            TileInventoryContainer necessaryTileInventoryContainer, float waitTime = 0f)
        {
            // The length is truncated to whole seconds: a start at 10.0 s and an end at 75.8 s
            // with waitTime 5 give (int)60.8 = 60.
            Send(new AnalyticsEventEndSession
            {
                TileInventoryContainer = tileInventoryContainer,
                NecessaryTileInventoryContainer = necessaryTileInventoryContainer,
                SessionLength = (int)(Time.realtimeSinceStartup - _sessionStartTime - waitTime)
            });
        }

        public void SendPopupOpenedEvent(string triggeredBy, bool isPushed = false)
        {
            // Each open must be matched by a close, or later closes are reported with the wrong
            // trigger.
            _openPopupTriggers.Push(triggeredBy);
            Send(new AnalyticsEventPopupOpened { PopupActionTaken = "Open", IsPushed = isPushed, TriggeredBy = triggeredBy });
        }

        /// <summary>
        /// Reported as triggered by what opened the popup it closes: popups close innermost first.
        /// </summary>
        public void SendPopupClosedEvent()
        {
            // With no popup open, TryPop leaves triggeredBy null, and the close is still sent,
            // with no trigger.
            _openPopupTriggers.TryPop(out string triggeredBy);
            Send(new AnalyticsEventPopupClosed { PopupActionTaken = "Close", TriggeredBy = triggeredBy });
        }

        private void Send(AnalyticsEventBase analyticsEvent)
        {
            // Every event of any type takes the next number here, so ids run in send order within
            // this instance.
            analyticsEvent.EventID = ++_eventNumber;
            analyticsEvent.GameID = _settings.GameId;
            // Stays null until RestoreUserSessionService or a refresh has set a session.
            analyticsEvent.JellyID = _gameSession.UserSession?.UserId;
            analyticsEvent.UDID = SystemInfo.deviceUniqueIdentifier;
            // Null until AdvertisingIdProviderService has finished initializing.
            analyticsEvent.IDFA = _advertisingIdProviderService.GetAdvertisingId();
            analyticsEvent.Version = Application.version;
            analyticsEvent.OS = System.Environment.OSVersion.ToString();
            analyticsEvent.ApplicationPlatrofm = Application.platform.ToString();

            // Before the player's data is loaded, the session and balance fields keep the event
            // object's defaults.
            var userData = _userModel.userData;
            if (userData != null)
            {
                analyticsEvent.SessionID = userData.SessionIndex;
                analyticsEvent.StarBalance = userData.StarsCollected;
                analyticsEvent.EnergyBalance = userData.GameWealth.BlockEnergy.Amount;
                analyticsEvent.CoinsBalance = userData.GameWealth.PaidCoins.Amount;
                analyticsEvent.CoinsPerMinute = userData.GameWealth.PaidCoins.CoinsPerMin;
            }

            _analyticsManager.SendEvent(analyticsEvent);
        }
    }
}
