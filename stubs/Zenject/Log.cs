// Stand-in for Zenject's ModestTree.Log: errors go to the engine's console log.
namespace ModestTree
{
    public static class Log
    {
        public static void Error(string message) => UnityEngine.Debug.LogError(message);
    }
}
