using System;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Infra.Utils
{
    /// <summary>
    /// Json custom helper class for serialize and deserialize operations
    /// </summary>
    public static class JsonUtils
    {
        #region Settings

        private static JsonSerializerSettings JsonSettings => new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting       = Formatting.Indented
        };

        #endregion

        // ------------------------------------------------------------------------------
        // PUBLIC API

        #region Public methods

        /// <summary>
        /// Deserialize as json array bytes to <see cref="T"/>
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="bytes">Source json bytes</param>
        /// <returns>Deserialize object <see cref="T"/></returns>
        public static T DeserializeJson<T>(byte[] bytes)
            where T : class, new()
        {
            return DeserializeJson<T>(Encoding.UTF8.GetString(bytes));
        }

        /// <summary>
        /// Deserialize as json string to <see cref="T"/>
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="json">Source json string</param>
        /// <returns>Deserialize object <see cref="T"/></returns>
        public static T DeserializeJson<T>(string json)
        {
            if (!String.IsNullOrEmpty(json))
            {
                try
                {
                    return JsonConvert.DeserializeObject<T>(json, JsonSettings);
                }
                catch (Exception e)
                {
                    Debug.LogException(new Exception($"Incorrect input json={json}\n{e.Message}"));
                }
            }
            else
            {
                Debug.LogException(new Exception($"Input json cannot be empty={json}"));
            }

            return default;
        }

        /// <summary>
        /// Serialize an object to <see cref="string"/>
        /// </summary>
        /// <param name="obj">Any object</param>
        /// <returns>Serialized object or empty string</returns>
        public static string SerializeObject(object obj)
        {
            string dataSource;
            if (obj != null)
            {
                try
                {
                    dataSource = JsonConvert.SerializeObject(obj, JsonSettings);
                }
                catch (Exception e)
                {
                    Debug.LogException(new Exception($"Incorrect input object\n{e.Message}"));
                    dataSource = String.Empty;
                }
            }
            else
            {
                Debug.LogException(new Exception($"Incorrect input object "));
                return String.Empty;
            }

            return dataSource;
        }

        #endregion
    }
}
