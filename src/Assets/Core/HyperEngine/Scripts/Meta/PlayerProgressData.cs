using System;
using System.Collections.Generic;
using ColorGarden;
using Core.HyperEngine.Scripts.Engine;

namespace Assets.Core.HyperEngine.Scripts.Meta
{
    /// <summary>
    /// Everything kept for one player: kept locally as JSON and sent to the server as is. CachedId
    /// grows with every save, so the newer of two copies has the greater id.
    /// </summary>
    [Serializable]
    public class PlayerProgressData
    {
        public int CachedId;
        public uint SessionIndex;
        public int StarsCollected;
        public bool IsSubscribed;

        /// <summary>
        /// A new player starts in the tutorial with no step completed.
        /// </summary>
        public bool TutorialActive = true;
        public int TutorialStep = -1;

        /// <summary>
        /// Null until a map has been loaded.
        /// </summary>
        public string LastMapPlayed;

        public GameWealth GameWealth = new GameWealth();
        public WorldsPersistence WorldsPersistence = new WorldsPersistence();
        public TilesPersistency TilesPersistency = new TilesPersistency();

        public bool IsNotifyMe;
        public bool RateUsShown;

        /// <summary>
        /// Rewarded videos watched and the time the next one is offered, per map id.
        /// </summary>
        public Dictionary<string, int> EnergyRVCounters = new Dictionary<string, int>();
        public Dictionary<string, DateTime> NextEnergyRVDates = new Dictionary<string, DateTime>();
        public Dictionary<string, int> CoinsRVCounters = new Dictionary<string, int>();
        public Dictionary<string, DateTime> NextCoinsRVDates = new Dictionary<string, DateTime>();
    }
}
