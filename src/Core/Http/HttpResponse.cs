using System;

namespace Core.Http
{
    /// <summary>
    /// What came back for a request: the status code and body, or the error that kept any answer from
    /// coming (status 0).
    /// </summary>
    public class HttpResponse<T>
    {
        public HttpRequest Request { get; }
        public Exception Error { get; }
        public long StatusCode { get; }
        public T Body { get; }

        public HttpResponse(HttpRequest request, Exception error, long statusCode, T body)
        {
            Request = request;
            Error = error;
            StatusCode = statusCode;
            Body = body;
        }

        public bool IsSuccessStatusCode => StatusCode >= 200 && StatusCode < 300;
    }
}
