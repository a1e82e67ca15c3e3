using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RSG;

namespace MideRel.Utils {
    /// <summary>
    /// JSON helpers on Newtonsoft.Json with its default settings, which read and write
    /// multidimensional arrays (T[,], T[,,]) as nested JSON arrays. Malformed JSON throws.
    /// </summary>
    public static class JsonUtil {
        public static T Deserialize<T>(string json) {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string Serialize(object obj) {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// With inBackground the text is parsed on a worker thread and the promise settles on the
        /// caller's synchronization context (the main thread under the engine), so Done callbacks
        /// run on a later frame; otherwise it settles before returning. A parse error rejects.
        /// </summary>
        public static IPromise<T> DeserializeAsync<T>(string json, bool inBackground) {
            var promise = new Promise<T>();
            if (!inBackground) {
                Settle(promise, () => Deserialize<T>(json));
                return promise;
            }

            var context = SynchronizationContext.Current;
            Task.Run(() => {
                T result = default;
                Exception error = null;
                try {
                    result = Deserialize<T>(json);
                }
                catch (Exception e) {
                    error = e;
                }

                SendOrPostCallback settle = _ => Settle(promise, () => error == null ? result : throw error);
                if (context != null) {
                    context.Post(settle, null);
                }
                else {
                    settle(null);
                }
            });
            return promise;
        }

        private static void Settle<T>(Promise<T> promise, Func<T> getResult) {
            T result;
            try {
                result = getResult();
            }
            catch (Exception e) {
                promise.Reject(e);
                return;
            }

            promise.Resolve(result);
        }
    }
}
