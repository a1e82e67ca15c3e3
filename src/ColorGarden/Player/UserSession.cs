namespace ColorGarden.Player
{
    /// <summary>
    /// A signed-in user's session with the game server.
    /// </summary>
    public class UserSession
    {
        public string UserId { get; }
        public string SessionToken { get; }
        public string RefreshToken { get; }

        public UserSession(string userId, string sessionToken, string refreshToken)
        {
            UserId = userId;
            SessionToken = sessionToken;
            RefreshToken = refreshToken;
        }
    }
}
