namespace Core.Http
{
    /// <summary>
    /// HTTP settings a client reports through IClientHttpSettings; nothing reads any yet.
    /// </summary>
    public class HttpSettings
    {
    }
}
