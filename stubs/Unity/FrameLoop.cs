/*
 * Stand-in for the Unity engine: the player loop. It keeps the scene's objects and behaviours and
 * runs a frame the way the engine does: Start before a behaviour's first Update, then Update,
 * coroutines, LateUpdate, and the destructions asked for during the frame. Start runs the
 * [RuntimeInitializeOnLoadMethod] methods. Reset empties the scene for the next run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AddressableAssets;

namespace UnityEngine
{
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad, AfterAssembliesLoaded, BeforeSplashScreen, SubsystemRegistration }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }

    /// <summary>The engine's frame loop, driven from outside by a player or a test.</summary>
    public static class FrameLoop
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<(Object Target, float At)> _destroy = new List<(Object, float)>();
        private static readonly List<Action> _nextFrame = new List<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The live scene objects, in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects => _objects;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Enters play mode and runs every [RuntimeInitializeOnLoadMethod] in the given assemblies.</summary>
        public static void Start(params Assembly[] assemblies)
        {
            Application.isPlaying = true;
            QuitRequested = false;
            var methods = assemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (Method: m, Attr: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(x => x.Attr != null)
                .OrderBy(x => x.Attr.loadType == RuntimeInitializeLoadType.AfterSceneLoad ? 1 : 0)
                .ToList();
            foreach (var (method, _) in methods)
                Guard(() => method.Invoke(null, null));
        }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Graphics.BeginFrame();
            var due = _nextFrame.ToList();
            _nextFrame.Clear();
            foreach (var action in due) Guard(action);

            foreach (var mb in _behaviours.ToArray())
                if (Live(mb) && mb._awoken && !mb._started && mb.isActiveAndEnabled)
                {
                    mb._started = true;
                    Send(mb, "Start");
                }
            foreach (var mb in _behaviours.ToArray())
                if (Live(mb) && mb._started && mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (var mb in _behaviours.ToArray())
                if (Live(mb) && mb.isActiveAndEnabled)
                    foreach (var co in mb._coroutines.ToArray())
                        if (Ready(co)) Advance(mb, co);
            foreach (var mb in _behaviours.ToArray())
                if (Live(mb) && mb._started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            foreach (var ps in FindAll<ParticleSystem>()) ps.Tick(deltaTime);

            foreach (var item in _destroy.ToArray())
                if (item.At <= Time.time)
                {
                    _destroy.Remove(item);
                    DestroyNow(item.Target);
                }
            Input.EndFrame();
        }

        /// <summary>Runs frames of deltaTime seconds each.</summary>
        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        /// <summary>Destroys the scene and leaves play mode, so a new run starts from nothing.</summary>
        public static void Reset()
        {
            // Loads in flight still complete, so nothing waits on them forever.
            while (_nextFrame.Count > 0)
            {
                var due = _nextFrame.ToList();
                _nextFrame.Clear();
                foreach (var action in due) Guard(action);
            }
            foreach (var go in _objects.ToArray()) DestroyNow(go);
            _objects.Clear();
            _behaviours.Clear();
            _destroy.Clear();
            Time.Reset();
            Input.Reset();
            Graphics.BeginFrame();
            Addressables.ResetCache();
            Application.isPlaying = false;
        }

        /// <summary>Queues work for the start of the next frame (asset loads complete there).</summary>
        internal static void NextFrame(Action action) => _nextFrame.Add(action);

        private static bool Live(MonoBehaviour mb) => !mb._destroyed && mb.gameObject != null;

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        private static void Send(MonoBehaviour mb, string message)
        {
            var type = mb.GetType();
            if (!_messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _messages[(type, message)] = method;
            }
            if (method == null) return;
            if (method.ReturnType == typeof(IEnumerator))
                Guard(() => mb.StartCoroutine((IEnumerator)method.Invoke(mb, null)));
            else
                Guard(() => method.Invoke(mb, null));
        }

        internal static void Register(GameObject go) => _objects.Add(go);

        /// <summary>A new behaviour: Awake at once when its object is active, then OnEnable.</summary>
        internal static void Added(MonoBehaviour mb)
        {
            _behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Send(mb, "Awake");
            }
            if (Live(mb) && mb.isActiveAndEnabled) Send(mb, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            foreach (var t in GameObject.Walk(go.transform, false).ToArray())
                foreach (var mb in t.gameObject.GetComponents<MonoBehaviour>())
                    if (_behaviours.Contains(mb)) Wake(mb);
        }

        internal static void Enabled(MonoBehaviour mb)
        {
            if (!_behaviours.Contains(mb)) return;
            if (!mb._awoken) Wake(mb);
            else Send(mb, "OnEnable");
        }

        // ---- coroutines

        private sealed class Wait
        {
            public int Frame;
            public float Until;
            public Coroutine Other;
        }

        private static bool Ready(Coroutine co)
        {
            if (co.Done) return false;
            return co.Waiting switch
            {
                Wait w => Time.frameCount >= w.Frame && Time.time >= w.Until && (w.Other == null || w.Other.Done),
                _ => true,
            };
        }

        /// <summary>Runs a coroutine to its next yield, stepping into nested routines.</summary>
        internal static void Advance(MonoBehaviour owner, Coroutine co)
        {
            while (!co.Done && co.Stack.Count > 0)
            {
                var top = co.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; co.Stack.Clear(); }
                if (!moved)
                {
                    if (co.Stack.Count > 0) co.Stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        co.Stack.Push(nested);
                        continue;
                    case Coroutine other:
                        co.Waiting = new Wait { Frame = Time.frameCount, Other = other };
                        return;
                    case WaitForSeconds seconds:
                        co.Waiting = new Wait { Frame = Time.frameCount + 1, Until = Time.time + seconds.Seconds };
                        return;
                    default:
                        co.Waiting = new Wait { Frame = Time.frameCount + 1 };
                        return;
                }
            }
            co.Done = true;
            owner._coroutines.Remove(co);
        }

        // ---- destruction

        internal static void DestroyLater(Object obj, float delay)
        {
            if (obj == null) return;
            _destroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (var child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
                    foreach (var c in go._components.ToArray()) Unhook(c);
                    go.transform._parent?._children.Remove(go.transform);
                    go._destroyed = true;
                    _objects.Remove(go);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    Unhook(c);
                    c.gameObject?._components.Remove(c);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void Unhook(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb._awoken && !mb._destroyed)
                {
                    if (mb.isActiveAndEnabled) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                _behaviours.Remove(mb);
            }
            c._destroyed = true;
        }

        internal static T[] FindAll<T>() where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return _objects.Where(g => g.activeInHierarchy).Cast<T>().ToArray();
            return _objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components).Where(c => !c._destroyed).OfType<T>().ToArray();
        }
    }

    public static class Time
    {
        private static readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time => (float)timeAsDouble;
        public static double timeAsDouble { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)timeAsDouble;
        public static float unscaledDeltaTime => deltaTime;
        /// <summary>
        /// In this stub smoothDeltaTime is just the last frame's deltaTime. Unity smooths it over
        /// recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)Clock.Elapsed.TotalSeconds;
        /// <summary>
        /// timeScale can be set, but Advance ignores it in this stub. Time and deltaTime therefore
        /// always move by the full step passed to Frame, and unscaledTime always equals time. In
        /// Unity, deltaTime and time are scaled by timeScale while the unscaled values are not.
        /// </summary>
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            // The step is added exactly as given, with no cap. A step of 1/60 moves time on by
            // 1/60 whatever timeScale holds.
            timeAsDouble += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            timeAsDouble = 0;
            deltaTime = 0;
            frameCount = 0;
        }
    }

    /// <summary>Keys as set from outside: pressed this frame, held, released this frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Tapped = new HashSet<KeyCode>();

        public static bool anyKey => Held.Count > 0 || Tapped.Count > 0;
        public static bool anyKeyDown => Down.Count > 0;
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
        public static bool GetKey(KeyCode key) => Held.Contains(key) || Tapped.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        /// <summary>
        /// mousePosition and mouseScrollDelta can be set from outside in this stub, while in Unity
        /// they are read-only and come from the device.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        /// <summary>
        /// GetAxis returns 0 for every axis name in this stub. Unity returns the axis's current
        /// value from its input settings, and throws for an axis that is not defined.
        /// </summary>
        public static float GetAxis(string axis) => 0f;

        /// <summary>The key goes down this frame and stays held until Release.</summary>
        public static void Hold(KeyCode key) { if (Held.Add(key)) Down.Add(key); }

        /// <summary>The key goes down this frame and comes up at its end.</summary>
        public static void Press(KeyCode key) { Down.Add(key); Tapped.Add(key); }

        /// <summary>
        /// Release only reports a key going up if it was held through Hold. A key given by Press
        /// comes up by itself at the end of its frame, in EndFrame.
        /// </summary>
        public static void Release(KeyCode key) { if (Held.Remove(key)) Up.Add(key); }

        /// <summary>Downs and ups last one frame; a pressed key comes up for the next.</summary>
        internal static void EndFrame()
        {
            Down.Clear();
            Up.Clear();
            Up.UnionWith(Tapped);
            Tapped.Clear();
        }

        internal static void Reset()
        {
            Held.Clear(); Down.Clear(); Up.Clear(); Tapped.Clear();
        }
    }
}
