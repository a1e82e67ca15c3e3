namespace ColorGarden.Dto.Authentication
{
    /// <summary>
    /// A session: the token requests carry and the token that refreshes it.
    /// </summary>
    public class LoginResponse
    {
        public string userId;
        public string sessionToken;
        public string refreshToken;
    }
}
