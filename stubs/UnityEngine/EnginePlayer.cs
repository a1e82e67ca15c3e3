// Stand-in for the Unity engine's player loop (not an engine API: the stand-in's own entry points).
// One thread runs frames: posted SynchronizationContext continuations, Start, FixedUpdate, Update,
// coroutines, end-of-frame Destroy and scene loads. It also builds registered scenes, fills their
// empty serialized fields as a loaded scene would, sends Unity's messages by reflection and clones
// objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EnginePlayer
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Fills stop nesting at this depth, and copies stop at twice it (8 levels). Beyond that a
        /// field is left unfilled or uncopied, whereas Unity's own serialization depth limit is 10.
        /// </summary>
        private const int FillDepth = 4;

        private static readonly HashSet<Type> CoreTypes = new HashSet<Type>
        {
            typeof(object), typeof(Object), typeof(GameObject), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour),
            typeof(ScriptableObject), typeof(Transform), typeof(RectTransform),
        };

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> StartPending = new List<MonoBehaviour>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Object> DestroyQueue = new List<Object>();
        private static readonly List<SceneOp> SceneOps = new List<SceneOp>();
        private static readonly List<GameObject> BuildPrefabs = new List<GameObject>();
        private static readonly Dictionary<int, (string name, Action<Scene> build)> Registrations = new Dictionary<int, (string, Action<Scene>)>();
        private static readonly List<SceneData> Loaded = new List<SceneData>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static EngineContext _context = new EngineContext();
        private static SceneData _active, _dontDestroyOnLoad, _building;
        private static int _deferring;
        private static string _assetsPath;

        private sealed class SceneOp
        {
            public int buildIndex;
            public LoadSceneMode mode;
            public bool unload;
            public AsyncOperation operation;
        }

        /// <summary>Raised after a scene's objects are built and their serialized fields filled, before any Awake.</summary>
        public static event Action<Scene> SceneBuilt;

        /// <summary>Game time each Frame adds (before Time.timeScale).</summary>
        private const float FrameSeconds = 1 / 30f;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>What Debug.isDebugBuild answers; false unless the start or a test sets it.</summary>
        public static bool DebugBuild { get; set; }

        /// <summary>The project's Assets/ folder (env var GAME_ASSETS_PATH overrides).</summary>
        public static string AssetsPath => _assetsPath ??= FindAssetsPath();

        private static string FindAssetsPath()
        {
            var env = Environment.GetEnvironmentVariable("GAME_ASSETS_PATH");
            if (!string.IsNullOrEmpty(env)) return env;
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var dir = new DirectoryInfo(start); dir is not null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "Assets")) && File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
                        return Path.Combine(dir.FullName, "Assets");
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }

        /// <summary>Sets the engine's SynchronizationContext on the current thread, which becomes the main thread.</summary>
        public static void Install()
        {
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        public static void RegisterScene(int buildIndex, string name, Action<Scene> build) => Registrations[buildIndex] = (name, build);

        /// <summary>A template GameObject kept out of every scene (as a prefab): it gets no messages; Instantiate copies it into the scene.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name) { sceneData = null };
            if (_building is not null) BuildPrefabs.Add(prefab);
            return prefab;
        }

        public static void Frame()
        {
            if (SynchronizationContext.Current != _context) Install();
            Time.frameCount++;
            // Each frame adds exactly FrameSeconds, so 30 frames make one second of game time
            // however long they really take, whereas Unity measures each frame's real duration.
            // For example, with Time.timeScale 0.5, Time.deltaTime is 1/60 s while
            // unscaledDeltaTime stays 1/30 s.
            Time.unscaledDeltaTime = FrameSeconds;
            Time.unscaledTime += FrameSeconds;
            Time.deltaTime = FrameSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            _context.RunPosted();
            for (int round = 0; round < 100 && StartPending.Count > 0; round++)
            {
                var batch = StartPending.ToList();
                StartPending.Clear();
                foreach (var behaviour in batch.Where(b => b.onEnabled && !b.destroyed && !b.started))
                {
                    behaviour.started = true;
                    SendMessage(behaviour, "Start");
                }
            }
            // FixedUpdate is sent exactly once per frame, just before Update, and Time.deltaTime
            // keeps the frame's value. Unity sends it zero or more times per frame at fixed steps,
            // with fixedDeltaTime as deltaTime inside it. LateUpdate is never sent here, unlike
            // Unity, which sends it after Update.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            RunCoroutines();
            while (DestroyQueue.Count > 0)
            {
                var batch = DestroyQueue.ToList();
                DestroyQueue.Clear();
                batch.ForEach(DestroyNow);
            }
            RunSceneOps();
            Objects.RemoveAll(o => o.destroyed);
            Behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>Runs frames until that much unscaled game time has passed.</summary>
        public static void RunFor(float seconds)
        {
            var end = Time.unscaledTime + seconds - 1e-4f;
            while (Time.unscaledTime < end) Frame();
        }

        /// <summary>Destroys everything and forgets time, scenes, registrations, assets and the PlayerPrefs cache.</summary>
        public static void Reset()
        {
            foreach (var root in Objects.Where(o => !o.destroyed && o.transform.parent is null).ToList())
                DestroyNow(root);
            Objects.Clear();
            Behaviours.Clear();
            StartPending.Clear();
            Coroutines.Clear();
            DestroyQueue.Clear();
            SceneOps.Clear();
            BuildPrefabs.Clear();
            Registrations.Clear();
            Loaded.Clear();
            _active = _dontDestroyOnLoad = _building = null;
            _deferring = 0;
            _assetsPath = null;
            _context = new EngineContext();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            QuitRequested = false;
            DebugBuild = false;
            PlayerPrefs.ForgetCache();
            Resources.ForgetCache();
            SceneManager.ForgetHandlers();
            Install();
        }

        /// <summary>Sends OnApplicationPause(paused) to every live MonoBehaviour, as a device pausing the app does.</summary>
        public static void Pause(bool paused) => ToLiveBehaviours("OnApplicationPause", paused);

        internal static void Quit()
        {
            QuitRequested = true;
            ToLiveBehaviours("OnApplicationQuit");
        }

        private static void ToLiveBehaviours(string message, params object[] args)
        {
            foreach (var behaviour in Behaviours.Where(b => b.awoken && !b.destroyed).ToList())
                SendMessage(behaviour, message, args);
        }

        // ---- objects, activation and messages ----

        internal static IEnumerable<GameObject> LiveObjects() => Objects.Where(IsLive);

        private static bool IsLive(GameObject go) => !go.destroyed && go.transform.root.gameObject.sceneData?.isLoaded == true;

        internal static IReadOnlyList<SceneData> LoadedScenes => Loaded;

        internal static SceneData ActiveScene
        {
            get
            {
                if (_active is null) Loaded.Add(_active = new SceneData { buildIndex = -1, name = "", isLoaded = true });
                return _active;
            }
        }

        internal static void Register(GameObject go)
        {
            go.sceneData = _building ?? ActiveScene;
            Objects.Add(go);
        }

        internal static void Register(MonoBehaviour behaviour) => Behaviours.Add(behaviour);

        /// <summary>Sends Awake, OnEnable and OnDisable as the subtree's active and enabled states now require.</summary>
        internal static void Refresh(GameObject root)
        {
            if (_deferring > 0) return;
            foreach (var go in root.Subtree().ToList())
            {
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.destroyed) continue;
                    if (!behaviour.awoken && IsLive(go) && go.activeInHierarchy)
                    {
                        behaviour.awoken = true;
                        SendMessage(behaviour, "Awake");
                    }
                    bool on = behaviour.awoken && IsLive(go) && go.activeInHierarchy && behaviour.enabled && !behaviour.destroyed;
                    if (on && !behaviour.onEnabled)
                    {
                        behaviour.onEnabled = true;
                        SendMessage(behaviour, "OnEnable");
                        if (!behaviour.started) StartPending.Add(behaviour);
                    }
                    else if (!on && behaviour.onEnabled)
                    {
                        behaviour.onEnabled = false;
                        SendMessage(behaviour, "OnDisable");
                    }
                    if (!go.activeInHierarchy) StopCoroutines(behaviour, c => true);
                }
            }
        }

        private static void RefreshAll()
        {
            foreach (var root in Objects.Where(o => !o.destroyed && o.transform.parent is null).ToList())
                Refresh(root);
        }

        private static void Broadcast(string message)
        {
            for (int i = 0, n = Behaviours.Count; i < n; i++)
            {
                var behaviour = Behaviours[i];
                if (behaviour.started && behaviour.onEnabled && !behaviour.destroyed) SendMessage(behaviour, message);
            }
        }

        /// <summary>Calls the named message method (any visibility, most derived first) if the object's class has one.</summary>
        internal static void SendMessage(Object target, string message, params object[] args)
        {
            var type = target.GetType();
            if (!Messages.TryGetValue((type, message, args.Length), out var method))
            {
                for (var t = type; method is null && !CoreTypes.Contains(t); t = t.BaseType)
                    method = t.GetMethods(Declared).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                Messages[(type, message, args.Length)] = method;
            }
            if (method is null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            DestroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.Subtree().ToList();
                foreach (var behaviour in all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                    TearDown(behaviour);
                go.transform.RemoveFromParent();
                foreach (var g in all)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
                return;
            }
            if (obj is MonoBehaviour mono) TearDown(mono);
            if (obj is Component component) component.gameObject?.components.Remove(component);
            obj.destroyed = true;
        }

        private static void TearDown(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed) return;
            if (behaviour.onEnabled)
            {
                behaviour.onEnabled = false;
                SendMessage(behaviour, "OnDisable");
            }
            if (behaviour.awoken) SendMessage(behaviour, "OnDestroy");
            StopCoroutines(behaviour, c => true);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            _dontDestroyOnLoad ??= new SceneData { buildIndex = -1, name = "DontDestroyOnLoad", isLoaded = true };
            go.transform.root.gameObject.sceneData = _dontDestroyOnLoad;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine is null) throw new NullReferenceException("routine is null");
            if (owner.gameObject is null || !IsLive(owner.gameObject) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var coroutine in Coroutines)
                if (coroutine.owner == owner && which(coroutine)) coroutine.done = true;
        }

        private static void RunCoroutines()
        {
            for (int i = 0, n = Coroutines.Count; i < n; i++)
            {
                var c = Coroutines[i];
                if (c.done || c.yieldFrame >= Time.frameCount) continue;
                bool ready = c.waitFor switch
                {
                    WaitForSeconds _ => Time.time >= c.resumeAt,
                    Coroutine other => other.done,
                    AsyncOperation operation => operation.isDone,
                    _ => true,
                };
                if (ready) Step(c);
            }
            Coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs the coroutine to its next wait; a yielded IEnumerator runs nested, its parent going on when it ends.</summary>
        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = top.Current;
                c.yieldFrame = Time.frameCount;
                if (c.waitFor is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        // ---- scenes ----

        internal static AsyncOperation QueueSceneOp(int buildIndex, LoadSceneMode mode, bool unload, AsyncOperation operation)
        {
            SceneOps.Add(new SceneOp { buildIndex = buildIndex, mode = mode, unload = unload, operation = operation });
            return operation;
        }

        private static void RunSceneOps()
        {
            foreach (var op in SceneOps.ToList())
            {
                if (!op.unload && !Registrations.ContainsKey(op.buildIndex))
                {
                    Debug.LogError($"Scene with build index {op.buildIndex} couldn't be loaded: it is not registered.");
                    SceneOps.Remove(op);
                    continue;
                }
                // Progress jumps straight from 0.9 to 1, and a load or unload finishes within the
                // frame that reaches it. Unity's asynchronous loads report progress as they go and
                // often take several frames.
                if (op.operation is not null) op.operation.progress = 0.9f;
                if (op.operation is { allowSceneActivation: false }) continue;
                SceneOps.Remove(op);
                if (op.unload)
                {
                    var scene = Loaded.FirstOrDefault(s => s.buildIndex == op.buildIndex);
                    if (scene is not null) Unload(scene, true);
                }
                else
                    Load(op.buildIndex, op.mode);
                if (op.operation is not null)
                {
                    op.operation.progress = 1;
                    op.operation.isDone = true;
                }
            }
        }

        private static void Load(int buildIndex, LoadSceneMode mode)
        {
            var (name, build) = Registrations[buildIndex];
            var scene = new SceneData { buildIndex = buildIndex, name = name, isLoaded = true };
            var old = _active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var other in Loaded.ToList()) Unload(other, false);
                _active = scene;
            }
            Loaded.Add(scene);
            _active ??= scene;
            Build(scene, build);
            if (mode == LoadSceneMode.Single) SceneManager.RaiseActiveSceneChanged(new Scene(old), new Scene(scene));
        }

        private static void Unload(SceneData scene, bool raise)
        {
            foreach (var root in Objects.Where(o => !o.destroyed && o.transform.parent is null && o.sceneData == scene).ToList())
                DestroyNow(root);
            scene.isLoaded = false;
            Loaded.Remove(scene);
            if (_active != scene) return;
            _active = Loaded.FirstOrDefault();
            if (raise && _active is not null) SceneManager.RaiseActiveSceneChanged(new Scene(scene), new Scene(_active));
        }

        private static void Build(SceneData scene, Action<Scene> build)
        {
            _building = scene;
            _deferring++;
            foreach (var step in new Action[] { () => build?.Invoke(new Scene(scene)), () => FillScene(scene), () => SceneBuilt?.Invoke(new Scene(scene)) })
            {
                try
                {
                    step();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            _building = null;
            _deferring--;
            BuildPrefabs.Clear();
            RefreshAll();
        }

        // ---- serialized fields: filling on scene build, copying on Instantiate ----

        /// <summary>Fields Unity serializes (public, or [SerializeField]; not static, readonly or [NonSerialized]), base classes' included.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // The field's type is not checked, so a public Dictionary, interface or delegate field
            // counts here, although Unity does not serialize it.
            for (var t = type; t is not null && !CoreTypes.Contains(t); t = t.BaseType)
                foreach (var field in t.GetFields(Declared))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)))
                        yield return field;
        }

        private static bool IsSerializableClass(Type type) =>
            type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
            && !new[] { "System", "Microsoft", "Newtonsoft", "Nito" }.Any(ns => type.Namespace?.StartsWith(ns) == true)
            && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is not null;

        /// <summary>What a fill may link to: the scene's own components (none for prefabs and assets).</summary>
        private sealed class Fill
        {
            public List<Component> sceneComponents = new List<Component>();
            public readonly Queue<(Component, int)> pending = new Queue<(Component, int)>();

            public void Run(IEnumerable<Component> components)
            {
                foreach (var component in components) pending.Enqueue((component, 0));
                while (pending.TryDequeue(out var item)) FillFields(item.Item1, item.Item1.gameObject, item.Item2, this);
            }
        }

        private static void FillScene(SceneData scene)
        {
            var components = Objects.Where(o => !o.destroyed && o.transform.root.gameObject.sceneData == scene).SelectMany(o => o.components).ToList();
            new Fill { sceneComponents = components }.Run(components);
            new Fill().Run(BuildPrefabs.SelectMany(p => p.Subtree()).SelectMany(o => o.components).ToList());
        }

        /// <summary>
        /// Fills the empty serialized fields: a component with the scene's own one (game classes only)
        /// or a blank placeholder child named after the field, a GameObject with such a child, a
        /// ScriptableObject with its asset (or a new one), a [Serializable] class with a new one
        /// filled likewise, a null list or array with an empty one. Without an owner (assets), only
        /// the last three.
        /// </summary>
        private static void FillFields(object target, GameObject owner, int depth, Fill fill)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                var type = field.FieldType;
                var value = field.GetValue(target);
                if (value is not null)
                {
                    if (IsSerializableClass(value.GetType()) && depth < FillDepth) FillFields(value, owner, depth + 1, fill);
                    continue;
                }
                if (type.IsArray)
                    value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    value = Activator.CreateInstance(type);
                else if (typeof(ScriptableObject).IsAssignableFrom(type))
                    value = type.IsAbstract ? null : LoadAsset(type) ?? ScriptableObject.CreateInstance(type);
                else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    // Unity leaves an unassigned component or GameObject reference null. Here,
                    // given an owner and below the depth limit, a game-class component field takes
                    // another scene component of that type. Otherwise the field gets a new child
                    // named after it, whose components are queued to be filled one level deeper.
                    if (owner is null || depth >= FillDepth) continue;
                    if (type != typeof(GameObject) && type.Assembly != typeof(EnginePlayer).Assembly)
                        value = fill.sceneComponents.FirstOrDefault(c => type.IsInstanceOfType(c) && (object)c != target);
                    if (value is null)
                    {
                        var child = new GameObject(field.Name);
                        child.transform.SetParent(owner.transform, false);
                        value = type == typeof(GameObject) ? child : child.AddComponent(type);
                        foreach (var component in child.components) fill.pending.Enqueue((component, depth + 1));
                    }
                }
                else if (IsSerializableClass(type) && depth < FillDepth)
                {
                    value = Activator.CreateInstance(type, true);
                    FillFields(value, owner, depth + 1, fill);
                }
                if (value is not null) field.SetValue(target, value);
            }
        }

        /// <summary>Instantiate: copies the object's tree with its components' field values; references into the tree point to the copies.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject asset)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                CopyFields(asset, copy, map, 0);
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            _deferring++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.Where(p => p.Key is not Transform && p.Key is not GameObject).ToList())
                    CopyFields(pair.Key, pair.Value, map, 0);
                clone.name = source.name + "(Clone)";
                // Without a parent, a nested original's world position is carried over but only
                // its local rotation is kept. Unity's Instantiate also gives the copy the
                // original's world rotation.
                if (parent is not null) clone.transform.SetParent(parent, false);
                else if (source.transform.parent is not null) clone.transform.position = source.transform.position;
            }
            finally
            {
                _deferring--;
            }
            Refresh(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { activeSelf = source.activeSelf };
            map[source] = clone;
            map[source.transform] = clone.transform;
            var (from, to) = ((RectTransform)source.transform, (RectTransform)clone.transform);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            foreach (var component in source.components.Where(c => c is not Transform))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                if (component is Behaviour behaviour) ((Behaviour)copy).enabled = behaviour.enabled;
                map[component] = copy;
            }
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform, false);
            return clone;
        }

        /// <summary>Copies serialized fields; the engine stand-in's own classes (UI etc.) copy all their fields.</summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (var t = source.GetType(); t is not null && !CoreTypes.Contains(t); t = t.BaseType)
            {
                var fields = t.Assembly == typeof(EnginePlayer).Assembly ? t.GetFields(Declared) : SerializedFields(t).Where(f => f.DeclaringType == t);
                foreach (var field in fields)
                    if (TryCopy(field.GetValue(source), map, depth, out var copy))
                        field.SetValue(target, copy);
            }
        }

        private static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (value is null || value is string || value.GetType().IsValueType) return true;
            if (value is Object obj)
            {
                copy = map.TryGetValue(obj, out var mapped) ? mapped : obj;
                return true;
            }
            if (depth >= FillDepth * 2) return false;
            var type = value.GetType();
            if (value is Array array)
            {
                var items = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(array.GetValue(i), map, depth + 1, out var item)) items.SetValue(item, i);
                copy = items;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                    if (TryCopy(element, map, depth + 1, out var item)) list.Add(item);
                copy = list;
                return true;
            }
            if (!IsSerializableClass(type)) return false;
            copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map, depth + 1);
            return true;
        }

        // ---- assets ----

        /// <summary>The ScriptableObject asset of that type from Assets/&lt;TypeName&gt;.json (one per type), or null when there is no file.</summary>
        public static ScriptableObject LoadAsset(Type type) => (ScriptableObject)Resources.Load(type.Name, type);

        /// <summary>Reads the asset as JsonUtility.FromJsonOverwrite does and fills its own empty serialized fields.</summary>
        internal static ScriptableObject ReadAsset(Type type, string file, Action<ScriptableObject> created)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileNameWithoutExtension(file);
            created(asset);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            FillFields(asset, null, 0, new Fill());
            SendMessage(asset, "Awake");
            SendMessage(asset, "OnEnable");
            return asset;
        }

        /// <summary>A blank stand-in for missing art (Sprite, Texture2D, Material, AudioClip...).</summary>
        internal static Object Placeholder(Type type)
        {
            if (type == typeof(Sprite)) return Sprite.Blank();
            var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor is null || type.IsAbstract) return null;
            // Sizes and lengths of 1 (a 1x1 texture, a one-second clip).
            var args = constructor.GetParameters().Select(p => p.ParameterType == typeof(int) ? 1 : p.ParameterType == typeof(float) ? 1f
                : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null);
            return (Object)constructor.Invoke(args.ToArray());
        }

        /// <summary>Runs posted continuations on the main thread, once a frame, as Unity's does.</summary>
        private sealed class EngineContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue((d, state));

            public override SynchronizationContext CreateCopy() => this;

            /// <summary>Runs what was posted before this call; what those post runs next frame.</summary>
            public void RunPosted()
            {
                for (int n = _queue.Count; n > 0 && _queue.TryDequeue(out var item); n--)
                {
                    try
                    {
                        item.Item1(item.Item2);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
