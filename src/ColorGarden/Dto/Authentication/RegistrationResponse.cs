namespace ColorGarden.Dto.Authentication
{
    /// <summary>
    /// A new player's id and the login token that signs them in from now on.
    /// </summary>
    public class RegistrationResponse
    {
        public string userId;
        public string loginToken;
    }
}
