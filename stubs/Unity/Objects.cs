/*
 * Stand-in for the Unity engine: objects and the scene hierarchy. Object names and fake-null
 * equality (a destroyed object compares equal to null), GameObject with its components, Component,
 * Behaviour, MonoBehaviour with coroutines, Transform with local and world position, rotation and
 * scale through the parent chain, and RectTransform's anchored layout. Instantiate deep-copies a
 * GameObject tree; Destroy takes effect at the end of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects, GameObjects and components form a tree through Transform's parent and child lists,
    /// and FrameLoop is told of creation, activation, enabling and destruction; Instantiate goes
    /// through CloneTree, which copies a tree node by node and then points references at the
    /// copies.
    /// </summary>
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum FindObjectsSortMode { None, InstanceID }
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// RequireComponent discards its type and AddComponent does not check
    /// DisallowMultipleComponent, unlike Unity, which adds required components and refuses a second
    /// copy.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Object
    {
        private static int _nextId;
        private int _id = ++_nextId;
        internal bool _destroyed;
        private string _name = "";

        public virtual string name { get => _name; set => _name = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => _id;

        private static bool IsNull(Object o) => o is null || o._destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && IsNull(this);
        public override int GetHashCode() => _id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>Destroyed at the end of the frame (or after a delay in seconds).</summary>
        public static void Destroy(Object obj) => FrameLoop.DestroyLater(obj, 0f);
        public static void Destroy(Object obj, float t) => FrameLoop.DestroyLater(obj, t);
        public static void DestroyImmediate(Object obj) => FrameLoop.DestroyNow(obj);
        /// <summary>
        /// DontDestroyOnLoad does nothing here, unlike Unity, which moves the object into a scene
        /// that survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Copy(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Copy(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = (T)Copy(original, parent, false);
            var t = copy is GameObject go ? go.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, position, rotation, null);

        private static Object Copy(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return GameObject.CloneTree(go, parent, worldPositionStays, "(Clone)");
            if (original is Component c)
            {
                var copy = GameObject.CloneTree(c.gameObject, parent, worldPositionStays, "(Clone)");
                return copy.GetComponent(c.GetType());
            }
            var asset = original.CloneAsset();
            asset.ResetId();
            asset.name = original.name + "(Clone)";
            return asset;
        }

        /// <summary>A copy of an asset (mesh, material); engine assets override this for deep state.</summary>
        internal virtual Object CloneAsset() => (Object)MemberwiseClone();
        /// <summary>A copy made by MemberwiseClone takes an id of its own.</summary>
        internal void ResetId() => _id = ++_nextId;

        /// <summary>
        /// The sort mode is ignored, unlike Unity, which orders the result by instance id when
        /// asked.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode mode) where T : Object => FrameLoop.FindAll<T>();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        private bool _active = true;
        internal readonly bool _asset;

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }

        /// <summary>An asset GameObject lives outside the scene: it is never updated or listed.</summary>
        internal GameObject(string name, bool asset, bool withTransform = true)
        {
            this.name = name;
            _asset = asset;
            if (withTransform) Attach(new Transform());
            if (!asset) FrameLoop.Register(this);
        }

        internal static GameObject Asset(string name) => new GameObject(name, true);

        private void Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            if (c is Transform t) transform = t;
        }

        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => !_destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool isStatic { get; set; }
        /// <summary>
        /// scene is always the default Scene, whose name is always Main.
        /// </summary>
        public Scene scene => default;

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = activeInHierarchy;
            _active = value;
            if (!was && activeInHierarchy) FrameLoop.Activated(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform existing) return existing;
                var rect = new RectTransform();
                rect.TakeOver(transform);
                _components[_components.IndexOf(transform)] = rect;
                rect._gameObject = this;
                transform = rect;
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is ParticleSystem && GetComponent<ParticleSystemRenderer>() == null) Attach(new ParticleSystemRenderer());
            if (c is MonoBehaviour mb) FrameLoop.Added(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Walk(transform, includeInactive).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found && found != null) return found;
            return default;
        }

        internal static IEnumerable<Transform> Walk(Transform root, bool includeInactive)
        {
            if (!includeInactive && !root.gameObject.activeInHierarchy) yield break;
            yield return root;
            foreach (var child in root._children.ToArray())
                foreach (var t in Walk(child, includeInactive)) yield return t;
        }


        /// <summary>A primitive with a real mesh, a MeshRenderer and a Collider.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.Primitive(type);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            // A plain Collider is added whatever the shape, unlike Unity, which adds a box,
            // sphere, capsule or mesh collider to suit it.
            go.AddComponent<Collider>();
            return go;
        }

        /// <summary>
        /// Deep-copies a tree: engine components copy their state, behaviours are made new and take
        /// the public and [SerializeField] fields, and references inside the tree point at the copies.
        /// </summary>
        internal static GameObject CloneTree(GameObject src, Transform parent, bool worldPositionStays, string suffix)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneNode(src, map);
            copy.name = src.name + suffix;
            foreach (var c in map.Values.OfType<Component>()) Remap(c, map);
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            foreach (var mb in map.Values.OfType<MonoBehaviour>()) FrameLoop.Added(mb);
            return copy;
        }

        private static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false, false) { tag = src.tag, layer = src.layer, _active = src._active };
            map[src] = go;
            foreach (var c in src._components.Where(c => !c._destroyed))
            {
                Component copy;
                if (c is MonoBehaviour)
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    // Field values are copied as they are, so a list or array is shared with the
                    // original and a Dictionary field is copied too, unlike Unity, which copies
                    // serialized collections and skips types it cannot serialize.
                    foreach (var f in SerializedFields(c.GetType())) f.SetValue(copy, f.GetValue(c));
                }
                else copy = c.CloneComponent();
                copy.ResetId();
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform._children)
            {
                var childCopy = CloneNode(child.gameObject, map);
                childCopy.transform._parent = go.transform;
                go.transform._children.Add(childCopy.transform);
            }
            return go;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        /// <summary>
        /// Only fields that hold an Object directly are remapped; references inside lists or arrays
        /// still point at the original tree, unlike Unity.
        /// </summary>
        private static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.Name != nameof(Component._gameObject)
                        && f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped))
                        f.SetValue(c, mapped);
        }
    }

    /// <summary>The scene an object is in; this stand-in has one.</summary>
    public struct Scene
    {
        public string name => "Main";
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        /// <summary>A component is named after its GameObject.</summary>
        public override string name { get => _gameObject?.name ?? base.name; set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        /// <summary>A copy of an engine component's state for Instantiate.</summary>
        internal virtual Component CloneComponent() => (Component)MemberwiseClone();

        public override string ToString() => $"{name} ({GetType().FullName})";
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
                if (this is MonoBehaviour mb && isActiveAndEnabled) FrameLoop.Enabled(mb);
            }
        }
        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    /// <summary>Returned by StartCoroutine; StopCoroutine takes it back.</summary>
    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal bool Done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield, then once a frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine();
            co.Stack.Push(routine);
            _coroutines.Add(co);
            FrameLoop.Advance(this, co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Done = true;
            _coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (var co in _coroutines) co.Done = true;
            _coroutines.Clear();
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();

        internal virtual Vector3 LocalPositionCore { get => _localPosition; set => _localPosition = value; }

        public Vector3 localPosition { get => LocalPositionCore; set => LocalPositionCore = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, _localRotation, _localScale);
                return _parent == null ? local : _parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                var s = _localScale;
                var inverse = Matrix4x4.Scale(new Vector3(Inv(s.x), Inv(s.y), Inv(s.z)))
                    * Matrix4x4.Rotate(Quaternion.Inverse(_localRotation)) * Matrix4x4.Translate(-localPosition);
                return _parent == null ? inverse : inverse * _parent.worldToLocalMatrix;
            }
        }

        private static float Inv(float v) => v == 0f ? 0f : 1f / v;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(localPosition);
            set => localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(scale.x * Inv(ps.x), scale.y * Inv(ps.y), scale.z * Inv(ps.z));
            }
            if (!was && gameObject.activeInHierarchy) FrameLoop.Activated(gameObject);
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t._children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetAsLastSibling() { if (_parent == null) return; _parent._children.Remove(this); _parent._children.Add(this); }
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

        internal override Component CloneComponent()
        {
            var copy = (Transform)base.CloneComponent();
            copy._parent = null;
            copy._children = new List<Transform>();
            return copy;
        }

        /// <summary>Takes another transform's place in the hierarchy (AddComponent&lt;RectTransform&gt;).</summary>
        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            _parent = old._parent;
            if (_parent != null) _parent._children[_parent._children.IndexOf(old)] = this;
            _children = old._children;
            foreach (var c in _children) c._parent = this;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchoredPosition;

        private Rect ParentRect => _parent is RectTransform p ? p.rect : new Rect(0, 0, Screen.width, Screen.height);

        public Rect rect
        {
            get
            {
                var parent = ParentRect;
                var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, parent.size);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>The anchor point, placed by the pivot between the two anchors, in the parent's space.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                var parent = ParentRect;
                var at = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return new Vector2(parent.xMin + parent.width * at.x, parent.yMin + parent.height * at.y);
            }
        }

        internal override Vector3 LocalPositionCore
        {
            get { var a = AnchorReference + anchoredPosition; return new Vector3(a.x, a.y, _localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y) - AnchorReference; _localPosition.z = value.z; }
        }

        /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            var m = localToWorldMatrix;
            corners[0] = m.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = m.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
