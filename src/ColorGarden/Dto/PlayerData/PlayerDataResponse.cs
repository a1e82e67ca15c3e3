namespace ColorGarden.Dto.PlayerData
{
    /// <summary>
    /// Answer of get-user-data: the progress last saved on the server, null when none was.
    /// </summary>
    public class PlayerDataResponse
    {
        public Assets.Core.HyperEngine.Scripts.Meta.PlayerProgressData userData;
    }
}
