/*
 * Posts analytics events from Unity. SendEvent wraps an event's name and Data with a fresh GUID,
 * serializes the result to JSON and Base64-encodes it. It then starts a coroutine on a helper
 * GameObject that the constructor creates. The coroutine waits up to the timeout for each request,
 * resends requests that have not finished, and logs errors from finished ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using SimplifiedAnalytics.Utils;
using UnityEngine;
using XLog;
namespace SimplifiedAnalytics.Core
{
    public class AnalyticsManager
    {
        private readonly XLog.Logger _logger;
        private const string EVENT_DICT_KEY_GUID = "guid";
        private const string EVENT_DICT_KEY_EVENT = "event";
        private const string EVENT_DICT_KEY_PROPERTIES = "properties";
        /// <summary>
        /// A single instance is reused, and SendEvent overwrites all three values on each call.
        /// Because the bytes are encoded before the coroutine starts, later calls do not change
        /// requests already queued.
        /// </summary>
        private readonly Dictionary<string, object> _eventDict =
            new Dictionary<string, object>
            {
                {EVENT_DICT_KEY_GUID, null},
                {EVENT_DICT_KEY_EVENT, null},
                {EVENT_DICT_KEY_PROPERTIES, null},
            };


        private const string COROUTINE_HELPER_NAME = "CoroutineHelper";
        private int _eventsCounter;
        private float _timeout;
        private int _maxRetryAmount;
        private string _endPointUrl;
        private CoroutineHelper _coroutineHelper;

        /// <summary>
        /// The timeout is in seconds of Time.time, and zero or less waits without limit.
        /// retryAmount counts extra attempts after the first.
        /// </summary>
        public AnalyticsManager(float timeout, int retryAmount, string endPointUrl)
        {
            _logger = LogManager.Default.GetLogger("AnalyticsManager");
            _timeout = timeout;
            _maxRetryAmount = retryAmount;
            _endPointUrl = endPointUrl;
            CreateCoroutineHelper();
        }

        public void SendEvent(AnalyticsEventBase analyticsEvent)
        {
            _eventsCounter++;
            _eventDict[EVENT_DICT_KEY_GUID] = Guid.NewGuid();
            _eventDict[EVENT_DICT_KEY_EVENT] = analyticsEvent.EventName;
            _eventDict[EVENT_DICT_KEY_PROPERTIES] = analyticsEvent.Data;

            // Gives {"guid":…,"event":…,"properties":{…}}. Base64 output uses only ASCII
            // characters, so the ASCII encoding below keeps every byte.
            var data = JsonConvert.SerializeObject(_eventDict);
            var base64EncodedEvent =
                Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data));
            var encodedData = Encoding.ASCII.GetBytes(base64EncodedEvent);


            _logger.Info($"Sending Analytic Event {analyticsEvent.EventName} : Data {data}");
            _coroutineHelper.StartCoroutine(SendEventCoroutine(_endPointUrl,encodedData, 0));
        }

        private void CreateCoroutineHelper()
        {
            var gameObject = new GameObject(COROUTINE_HELPER_NAME);
            // Keeps the helper alive across scene loads, so coroutines for pending sends are not
            // stopped.
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            _coroutineHelper = gameObject.AddComponent<CoroutineHelper>();
        }

        /// <summary>
        /// With _maxRetryAmount 2, a request that never finishes is tried at attempts 0, 1 and 2,
        /// which makes three requests in all. Each retry is yielded, so this coroutine waits for
        /// it.
        /// </summary>
        private IEnumerator SendEventCoroutine(string url, byte[] data, int retryAttempt = 0)
        {
            WWW www = new WWW(url, data);

            yield return WWWUtil.WaitForWWW(www, _timeout);

            if (!www.isDone)
            {
                www.Dispose();
                if (retryAttempt >= _maxRetryAmount)
                    yield break;

                yield return SendEventCoroutine(url, data, ++retryAttempt);
            }
            else
            {
                // A request that finished, including one that failed, is never retried; its error
                // is only logged.
                var error = www.error;
                if (!string.IsNullOrEmpty(error))
                    _logger.Error($"Analytic Event not sent: {error}");

                www.Dispose();
                yield break;
            }

            www.Dispose();
        }
    }
}
