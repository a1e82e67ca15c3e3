namespace ColorGarden.Dto.PlayerData
{
    /// <summary>
    /// Answer of set-user-data: the CachedId of the progress the server now keeps.
    /// </summary>
    public class SetPlayerDataResponse
    {
        public long cachedId;
    }
}
