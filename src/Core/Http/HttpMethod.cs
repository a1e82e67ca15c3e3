/*
 * HTTP methods an HttpRequest carries; only GET and POST exist.
 */
namespace Core.Http
{
    public enum HttpMethod
    {
        Get,
        Post
    }
}
