using System;
using System.Threading.Tasks;

namespace Core.Utils
{
    public static class TaskUtils
    {
        /// <summary>
        /// Runs the asynchronous work on the thread pool, so its waits and retries do not hold up the
        /// main thread's frames; awaiting the result comes back to the caller's context.
        /// </summary>
        public static Task<T> Run<T>(Func<Task<T>> func) => Task.Run(func);
    }
}
