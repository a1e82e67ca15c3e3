namespace ColorGarden.Dto.Authentication
{
    /// <summary>
    /// The refreshed session; the refresh token used is spent and this one replaces it.
    /// </summary>
    public class RefreshResponse
    {
        public string userId;
        public string sessionToken;
        public string refreshToken;
    }
}
