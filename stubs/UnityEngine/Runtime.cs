// Stand-in for the Unity engine's runtime services: Time, Debug, Application, SystemInfo,
// PlayerPrefs (kept in a JSON file in Application.persistentDataPath), Resources (reading the
// project's Assets/ folder) and JsonUtility (public and [SerializeField] fields, via Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static float unscaledTime { get; set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>Unscaled game time: frames advance it, so runs are repeatable.</summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        public static bool isDebugBuild => EnginePlayer.DebugBuild;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine($"Warning: {message}");
        public static void LogError(object message) => Console.WriteLine($"Error: {message}");
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Console.WriteLine($"Exception: {exception}");
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0";
        public static string productName => "Game";

        /// <summary>The folder in env var GAME_DATA_PATH if set, else one under the user's local app data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) => Console.WriteLine($"OpenURL: {url}");

        public static void Quit() => EnginePlayer.Quit();
    }

    public static class SystemInfo
    {
        /// <summary>Made once and kept in the data folder, so it is stable per data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _prefs;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Prefs =>
            _prefs ??= File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();

        internal static void ForgetCache() => _prefs = null;

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var value) ? value : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteAll() { Prefs.Clear(); Save(); }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        /// <summary>Every change is written at once; Save writes again.</summary>
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs));
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        internal static void ForgetCache() => _loaded.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>
        /// Reads Assets/&lt;path&gt; (.json or .txt): a ScriptableObject as JsonUtility.FromJsonOverwrite
        /// reads it, a type with a (string) constructor (TextAsset) from the text. Missing art is a
        /// blank placeholder; anything else missing is null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (_loaded.TryGetValue((path, type), out var cached)) return cached;
            var file = new[] { ".json", ".txt", "" }.Select(ext => Path.Combine(EnginePlayer.AssetsPath, path + ext)).FirstOrDefault(File.Exists);
            Object asset = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                // Kept before it is read, so an asset that refers to its own type gets itself.
                asset = file is null ? null : EnginePlayer.ReadAsset(type, file, read => _loaded[(path, type)] = read);
            else if (type.GetConstructor(new[] { typeof(string) }) is { } textConstructor)
                asset = file is null ? null : (Object)textConstructor.Invoke(new object[] { File.ReadAllText(file) });
            else if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                asset = EnginePlayer.Placeholder(type);
            if (asset is not null) asset.name = Path.GetFileName(path);
            return _loaded[(path, type)] = asset;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Settings);

        /// <summary>Only the fields Unity serializes: public ones and [SerializeField] ones, base classes' included.</summary>
        private sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                EnginePlayer.SerializedFields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                if (typeof(Object).IsAssignableFrom(property.PropertyType)) property.Converter = new ReferenceConverter();
                return property;
            }
        }

        /// <summary>An engine object reference: in JSON, a path under Assets/ to load with Resources.Load.</summary>
        private sealed class ReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => true;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String) return Resources.Load((string)reader.Value, objectType);
                reader.Skip();
                return null;
            }

            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
