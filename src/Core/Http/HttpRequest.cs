namespace Core.Http
{
    /// <summary>
    /// A request as sent: method, URL, query string, where the arguments went, body and its media type.
    /// </summary>
    public class HttpRequest
    {
        public HttpMethod Method { get; }
        public string Url { get; }
        public string Query { get; }
        public RequestPlacement Placement { get; }
        public string Body { get; }
        public string MediaType { get; }
        public bool ExpectNonSuccessStatusCode { get; }

        public HttpRequest(HttpMethod method, string url, string query, RequestPlacement placement, string body,
            string mediaType, bool expectNonSuccessStatusCode)
        {
            Method = method;
            Url = url;
            Query = query;
            Placement = placement;
            Body = body;
            MediaType = mediaType;
            ExpectNonSuccessStatusCode = expectNonSuccessStatusCode;
        }

        /// <summary>
        /// The URL with its query string, if any.
        /// </summary>
        public string FullUrl => string.IsNullOrEmpty(Query) ? Url : Url + "?" + Query;
    }
}
