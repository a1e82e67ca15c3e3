// Stand-in for the Unity engine's WWW request, as the analytics sender uses it: constructing it
// with post data starts a real HTTP POST in the background; isDone and error report it.
using System;
using System.Net.Http;
using System.Threading;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private volatile bool _isDone;
        private volatile string _error;

        public WWW(string url, byte[] postData)
        {
            Post(url, postData);
        }

        public bool isDone => _isDone;
        public string error => _error;

        private async void Post(string url, byte[] postData)
        {
            try
            {
                using var content = new ByteArrayContent(postData);
                content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                using var response = await Client.PostAsync(url, content, _cancel.Token).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    _error = $"{(int) response.StatusCode} {response.ReasonPhrase}";
                _isDone = true;
            }
            catch (OperationCanceledException) when (_cancel.IsCancellationRequested)
            {
            }
            catch (Exception e)
            {
                _error = e.Message;
                _isDone = true;
            }
        }

        public void Dispose() => _cancel.Cancel();
    }
}
