// Stand-in for the Unity engine's player loop (headless, no renderer): frames, script messages, deferred Destroy,
// scene loading through builders the host registers. Host-facing; not part of Unity's API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Script messages a MonoBehaviour may declare, resolved on the most-derived declaring type (any access).
        internal sealed class Messages
        {
            /// <summary>
            /// Only these seven are ever sent, so FixedUpdate, OnApplicationQuit and Unity's other
            /// messages are never called.
            /// </summary>
            public Action<MonoBehaviour> Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
        }

        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
        static readonly List<Action> posted = new List<Action>();
        static readonly object logLock = new object();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<GameObject> objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static string pendingScene;
        internal static bool loading;
        internal static string activeScene = "";

        // Log lines of Debug (and OpenURL as "OpenURL: <url>", LogType.Log). Called under a lock.
        public static Action<LogType, string> LogSink;

        // Set by Application.Quit.
        public static bool QuitRequested;

        // Backs Application.persistentDataPath.
        public static string PersistentDataPath = System.IO.Path.GetFullPath("userdata");

        // Runs after a scene's builder, still in loading mode (no Awake/OnEnable yet): e.g. the placeholder filler.
        public static Action AfterSceneBuilt;

        // Runs a at the start of the next frame. Safe from any thread.
        public static void Post(Action a)
        {
            lock (posted) posted.Add(a);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // The GameObjects (scene objects and prefabs) created while the last scene was built, in creation order.
        public static IReadOnlyList<GameObject> SceneObjects => sceneObjects;

        // Every live GameObject (prefabs excluded, destroyed ones gone), in creation order.
        public static IEnumerable<GameObject> Objects => objects.ToArray().Where(o => !o.destroyed && !IsPrefab(o));

        public static IEnumerable<GameObject> Roots => Objects.Where(o => o.transform.parent == null);

        public static bool IsPrefab(GameObject go) => go.transform.root.gameObject.asset;

        // A prefab asset root: it and everything parented under it never get messages; Instantiate makes live copies.
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        // Clicks as a finger would (the host has checked that it can); an exception in the handler is logged.
        public static void Click(UI.Selectable control)
        {
            // The handler is called directly with a bare event: no raycast, pointer position or
            // press and release, which Unity's EventSystem would supply.
            var click = new EventSystems.PointerEventData(EventSystems.EventSystem.current);
            try { ((EventSystems.IPointerClickHandler)control).OnPointerClick(click); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Loads a scene immediately (at startup, outside a frame).
        public static void LoadSceneNow(string name) => Load(name);

        internal static void RequestLoad(string name) => pendingScene = name;

        public static void Tick(float step)
        {
            // Time moves by the step the host passes in, not by measured frame time as in Unity.
            Time.Advance(step);
            Action[] actions;
            lock (posted)
            {
                actions = posted.ToArray();
                posted.Clear();
            }
            foreach (Action a in actions) Guard(a);
            RunStarts();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.onEnabled && !mb.destroyed) Send(mb, m => m.Update);
            RunStarts();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.onEnabled && !mb.destroyed) Send(mb, m => m.LateUpdate);
            ProcessDestroys();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        // A fresh engine: everything destroyed (DontDestroyOnLoad objects too), statics, time and registries cleared.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            ProcessDestroys();
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            pendingStarts = new List<MonoBehaviour>();
            lock (posted) posted.Clear();
            destroyQueue.Clear();
            sceneObjects.Clear();
            scenes.Clear();
            pendingScene = null;
            loading = false;
            activeScene = "";
            AfterSceneBuilt = null;
            LogSink = null;
            QuitRequested = false;
            Time.Reset();
            // Seeds the generator with a fixed value, whereas Unity starts with a different seed
            // on each run.
            Random.InitState(0);
            Camera.ResetMain();
            EventSystems.EventSystem.current = null;
        }

        static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.asset && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
            ProcessDestroys();
            activeScene = name;
            sceneObjects.Clear();
            loading = true;
            try
            {
                Guard(build);
                Guard(AfterSceneBuilt);
            }
            finally { loading = false; }
            // As Unity wakes a loaded scene: every Awake, then every OnEnable; Starts before the next Update.
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
                if (!mb.destroyed && !mb.awoken && mb.gameObject.IsLiveActive)
                {
                    mb.awoken = true;
                    Send(mb, m => m.Awake);
                }
            foreach (MonoBehaviour mb in all) mb.Refresh();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (loading) sceneObjects.Add(go);
        }

        internal static void Track(MonoBehaviour mb) => behaviours.Add(mb);

        internal static void QueueStart(MonoBehaviour mb)
        {
            mb.startQueued = true;
            pendingStarts.Add(mb);
        }

        // Also host-facing: a player's input comes inside a frame, so after the Starts of what the last frame made.
        public static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.onEnabled) continue;
                    mb.started = true;
                    Send(mb, m => m.Start);
                }
            }
        }

        // Calls SetActive/parent changes through: the subtree's scripts catch up with their new state.
        internal static void RefreshTree(GameObject go)
        {
            if (loading) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) mb.Refresh();
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfFlag) RefreshTree(child.gameObject);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var tree = new List<GameObject>();
                    Flatten(go.transform, tree);
                    foreach (GameObject g in tree)
                        foreach (Component c in g.components.ToArray())
                            if (c is MonoBehaviour mb && mb.onEnabled)
                            {
                                mb.onEnabled = false;
                                Send(mb, m => m.OnDisable);
                            }
                    foreach (GameObject g in tree)
                    {
                        foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                        g.destroyed = true;
                    }
                    go.transform.parentT?.children.Remove(go.transform);
                    go.transform.parentT = null;
                    break;
                case Transform t:
                    Debug.LogError($"Can't destroy Transform component of '{t.name}'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour b && b.onEnabled)
                    {
                        b.onEnabled = false;
                        Send(b, m => m.OnDisable);
                    }
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                // Other objects, such as ScriptableObjects, are only marked as destroyed; Unity
                // would also send them OnDisable and OnDestroy.
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken) Send(mb, m => m.OnDestroy);
            c.destroyed = true;
        }

        static void Flatten(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children) Flatten(child, list);
        }

        internal static void Send(MonoBehaviour mb, Func<Messages, Action<MonoBehaviour>> pick)
        {
            Action<MonoBehaviour> call = pick(MessagesOf(mb.GetType()));
            if (call == null) return;
            try { call(mb); }
            catch (Exception e) { Debug.LogException(e, mb); }
        }

        static void Guard(Action a)
        {
            if (a == null) return;
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static Messages MessagesOf(Type type)
        {
            if (messageCache.TryGetValue(type, out Messages found)) return found;
            var m = new Messages
            {
                Awake = Bind(type, "Awake"),
                OnEnable = Bind(type, "OnEnable"),
                Start = Bind(type, "Start"),
                Update = Bind(type, "Update"),
                LateUpdate = Bind(type, "LateUpdate"),
                OnDisable = Bind(type, "OnDisable"),
                OnDestroy = Bind(type, "OnDestroy"),
            };
            messageCache[type] = m;
            return m;
        }

        static Action<MonoBehaviour> Bind(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (mi == null) continue;
                ParameterExpression p = Expression.Parameter(typeof(MonoBehaviour));
                return Expression.Lambda<Action<MonoBehaviour>>(Expression.Call(Expression.Convert(p, t), mi), p).Compile();
            }
            return null;
        }

        internal static void Log(LogType type, string message)
        {
            lock (logLock) LogSink?.Invoke(type, message);
        }
    }
}
