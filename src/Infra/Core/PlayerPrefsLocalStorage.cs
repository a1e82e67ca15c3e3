using Newtonsoft.Json;
using UnityEngine;

namespace Infra.Core
{
    /// <summary>
    /// Keeps each value in PlayerPrefs as JSON under its key, saved at once.
    /// </summary>
    public class PlayerPrefsLocalStorage : ILocalStorage
    {
        public T GetData<T>(string key)
        {
            return PlayerPrefs.HasKey(key) ? JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(key)) : default;
        }

        public void SetData<T>(string key, T data)
        {
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(data));
            PlayerPrefs.Save();
        }
    }
}
