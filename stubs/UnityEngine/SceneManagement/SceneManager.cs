// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes by build index, whose content
// is built by what the start registers with EnginePlayer.RegisterScene. Loads and unloads take
// effect at the end of the frame.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public int buildIndex;
        public string name;
        public bool isLoaded;
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public int buildIndex => data?.buildIndex ?? -1;
        public string name => data?.name;

        public GameObject[] GetRootGameObjects()
        {
            var self = data;
            return EnginePlayer.LiveObjects().Where(go => go.transform.parent is null && go.sceneData == self).ToArray();
        }

        public bool Equals(Scene other) => data == other.data;
        public override bool Equals(object obj) => obj is Scene other && Equals(other);
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
    }

    public static class SceneManager
    {
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void RaiseActiveSceneChanged(Scene from, Scene to) => activeSceneChanged?.Invoke(from, to);
        internal static void ForgetHandlers() => activeSceneChanged = null;

        public static Scene GetActiveScene() => new Scene(EnginePlayer.ActiveScene);

        /// <summary>The loaded scenes, in load order (not the DontDestroyOnLoad one).</summary>
        public static int sceneCount => EnginePlayer.LoadedScenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(EnginePlayer.LoadedScenes[index]);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            EnginePlayer.QueueSceneOp(sceneBuildIndex, mode, false, null);

        /// <summary>Progress reaches 0.9 at the end of the frame and stops there while allowSceneActivation is false.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            EnginePlayer.QueueSceneOp(sceneBuildIndex, mode, false, new AsyncOperation());

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) =>
            EnginePlayer.QueueSceneOp(sceneBuildIndex, LoadSceneMode.Additive, true, new AsyncOperation());
    }
}
