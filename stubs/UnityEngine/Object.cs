// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject, Transform, RectTransform). Not the engine: a plain
// model that lets the game's scripts run under the player loop of EnginePlayer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = System.Threading.Interlocked.Increment(ref _nextId);
        private string _name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c && c.gameObject is not null ? c.gameObject.name : _name;
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else _name = value; }
        }

        public override int GetHashCode() => _id;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override string ToString() => $"{name} ({GetType().FullName})";

        // As Unity: a destroyed object compares equal to null and is false in `if (obj)`.
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = !a, bNull = !b;
            return aNull && bNull;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => EnginePlayer.QueueDestroy(obj);

        public static void DontDestroyOnLoad(Object target) => EnginePlayer.DontDestroyOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)EnginePlayer.Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EnginePlayer.Clone(original, parent);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt;() gives an empty
        /// array in this stub, unlike Unity, which returns the active GameObjects; FindObjectOfType
        /// gives null for GameObject for the same reason.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EnginePlayer.LiveObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).OfType<T>().Where(c => c).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            EnginePlayer.Register(this);
            foreach (var type in components)
                AddComponent(type);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(transform.root.gameObject.sceneData);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            EnginePlayer.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            // The components the type requires come first, as Unity adds them.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var required in new[] { require.m_Type0, require.m_Type1 })
                    if (required is not null && !components.Any(required.IsInstanceOfType)) AddComponent(required);
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            EnginePlayer.Refresh(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) EnginePlayer.Register(behaviour);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Subtree(includeInactive).SelectMany(go => go.components.OfType<T>()).ToArray();

        /// <summary>
        /// In this stub, inactive parents are searched too, unlike Unity's GetComponentInParent
        /// without includeInactive, which returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }

        internal IEnumerable<GameObject> Subtree(bool includeInactive = true)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToList())
            foreach (var go in child.gameObject.Subtree(includeInactive))
                yield return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject is not null) EnginePlayer.Refresh(gameObject);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject is not null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        public Coroutine StartCoroutine(IEnumerator routine) => EnginePlayer.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => EnginePlayer.StopCoroutines(this, c => c == routine);
        public void StopAllCoroutines() => EnginePlayer.StopCoroutines(this, c => true);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            EnginePlayer.SendMessage(instance, "Awake");
            EnginePlayer.SendMessage(instance, "OnEnable");
            return instance;
        }
    }

    /// <summary>Position, rotation and scale relative to the parent; plain maths, no renderer.</summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        /// <summary>
        /// This is internal in this stub, whereas Unity's Transform.root is public, so game scripts
        /// cannot read it here.
        /// </summary>
        internal Transform root => _parent is null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal void RemoveFromParent() => _parent?.children.Remove(this);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, _parent)) return;
            Vector3 position = this.position, scale = lossyScale;
            Quaternion rotation = this.rotation;
            var scene = root.gameObject.sceneData;
            _parent?.children.Remove(this);
            _parent = newParent;
            _parent?.children.Add(this);
            if (_parent is null) gameObject.sceneData = scene;
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
                var parentScale = _parent is null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
            EnginePlayer.Refresh(gameObject);
        }

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Inverse(_parent.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// This is private in this stub, whereas Unity's Transform.lossyScale is a public read-only
        /// property, so game scripts cannot read it here.
        /// </summary>
        private Vector3 lossyScale
        {
            get
            {
                var s = _parent is null ? Vector3.one : _parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        private Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + Rotate(localRotation, new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z));
            return _parent is null ? p : _parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = Rotate(Inverse(localRotation), (_parent is null ? point : _parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        private static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        private static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            // v + 2w(u x v) + 2u x (u x v), with u the vector part of the unit quaternion q
            float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
            return new Vector3(v.x + q.w * tx + (q.y * tz - q.z * ty), v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
    }

    /// <summary>
    /// Every GameObject here carries a RectTransform. Anchors sit together at the parent's pivot, so
    /// anchoredPosition is localPosition's x and y and the rect's size is sizeDelta.
    /// </summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
    }
}
