using System;
using System.Threading.Tasks;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra.Conveyor
{
    /// <summary>
    /// For calls made with wrapWithRetry: repeats a call that got no answer from the server (or a
    /// server failure, status 500 and above) up to MaxRetries times, waiting longer before each.
    /// </summary>
    public class RetryRequestStep : IRequestConveyorStep
    {
        private const int MaxRetries = 3;
        private static readonly TimeSpan FirstDelay = TimeSpan.FromSeconds(0.5);

        public async Task<ApiResponse<T>> Process<T>(Func<Task<ApiResponse<T>>> func, RequestExecutionParams reqParams)
        {
            var response = await func();
            var delay = FirstDelay;

            for (var retry = 0; reqParams.IsRetryAllowed && retry < MaxRetries && IsTransientFailure(response); retry++)
            {
                await Task.Delay(delay);
                delay *= 2;
                response = await func();
            }

            return response;
        }

        private static bool IsTransientFailure<T>(ApiResponse<T> response)
        {
            return response?.Error != null &&
                   (response.HttpResponse == null || response.HttpResponse.StatusCode == 0 ||
                    response.HttpResponse.StatusCode >= 500);
        }
    }
}
