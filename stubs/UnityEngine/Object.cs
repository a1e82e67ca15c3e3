// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject, Transform). Not the engine: a plain model that lets
// the game's scripts run under the player loop of this folder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static implicit operator bool(Object obj) => obj is not null;
    }

    public sealed class GameObject : Object
    {
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) { this.name = name; }

        public Transform transform { get; internal set; }
        public bool activeSelf { get; internal set; } = true;
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => default;
        public T AddComponent<T>() where T : Component => default;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent { get; set; }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object { }
}
