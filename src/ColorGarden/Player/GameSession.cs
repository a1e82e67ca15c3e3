namespace ColorGarden.Player
{
    /// <summary>
    /// Holds the user's current session; empty until RestoreUserSessionService has logged in.
    /// </summary>
    public class GameSession
    {
        public UserSession UserSession { get; private set; }

        /// <summary>
        /// The same session, under the name the settings popup reads its user id from.
        /// </summary>
        public UserSession SessionToken => UserSession;

        public void SetSession(UserSession userSession)
        {
            UserSession = userSession;
        }
    }
}
