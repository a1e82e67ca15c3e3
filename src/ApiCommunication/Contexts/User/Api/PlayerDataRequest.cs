namespace ApiCommunication.Contexts.User.Api
{
    /// <summary>
    /// Body of set-user-data: the player's progress to keep on the server.
    /// </summary>
    public class PlayerDataRequest
    {
        public Assets.Core.HyperEngine.Scripts.Meta.PlayerProgressData userData;
    }
}
