using UnityEngine;

namespace ColorGarden
{
    /// <summary>
    /// Build-wide switches, read from the GameConfiguration asset; DebugMode shows the debug panel.
    /// </summary>
    [CreateAssetMenu(fileName = nameof(GameConfiguration), menuName = "Configurations/" + nameof(GameConfiguration))]
    public class GameConfiguration : ScriptableObject
    {
        private static GameConfiguration _instance;

        [SerializeField] private bool _debugMode;

        /// <summary>
        /// Null when there is no asset.
        /// </summary>
        public static GameConfiguration instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = Resources.Load<GameConfiguration>(nameof(GameConfiguration));
                }

                return _instance;
            }
        }

        public static bool DebugMode => instance._debugMode;
    }
}
