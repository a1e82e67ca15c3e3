using UnityEngine;

namespace ColorGarden.Initialization.Service.Analyticks.Settings
{
    /// <summary>
    /// Where analytics events go (Assets/AnalyticsSettings.json): the collector's URL, the seconds a
    /// send may take before it is repeated, how many repeats, and the game's id sent with each event.
    /// </summary>
    public class AnalyticsSettings : ScriptableObject
    {
        public string EndpointUrl;
        public float Timeout;
        public int RetryAmount;
        public string GameId;
    }
}
