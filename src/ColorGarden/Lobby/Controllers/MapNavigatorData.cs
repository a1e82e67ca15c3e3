namespace ColorGarden.Lobby.Controllers
{
    /// <summary>
    /// MapNavigatorController's argument: whether to reload the world, whether to check for a newly
    /// reached world, and the map to open (null or empty keeps the navigator's own choice).
    /// </summary>
    public class MapNavigatorData
    {
        public bool ReloadWorld { get; }
        public bool CheckNewWorld { get; }
        public string LoadingMapId { get; }

        public MapNavigatorData(bool reloadWorld, bool checkNewWorld, string loadingMapId)
        {
            ReloadWorld = reloadWorld;
            CheckNewWorld = checkNewWorld;
            LoadingMapId = loadingMapId;
        }
    }
}
