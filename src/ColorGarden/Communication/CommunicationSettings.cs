using UnityEngine;

namespace ColorGarden.Communication
{
    /// <summary>
    /// The game server's address and the legal and support links (Assets/CommunicationSettings.json).
    /// SupportUrl is a format string taking a source tag, the platform as a number and the user id.
    /// </summary>
    public class CommunicationSettings : ScriptableObject
    {
        public string ServerUrl;
        public string TermsUrl;
        public string PrivacyPolicyUrl;
        public string SupportUrl;
    }
}
