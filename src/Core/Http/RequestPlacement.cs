namespace Core.Http
{
    /// <summary>
    /// Where a request's arguments travel: in the URL's query, in the body, or nowhere (Static: only
    /// the address's own parameters are sent).
    /// </summary>
    public enum RequestPlacement
    {
        Static,
        Query,
        Body
    }
}
