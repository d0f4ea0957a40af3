/*
 * Stand-in for the Unity engine: rendering, which draws nothing. Meshes, materials, textures,
 * renderers, cameras, lights, render settings and instanced draws keep what they are given so a run
 * can be read back. The camera's view rays are real: a perspective from its transform, field of
 * view and the screen's aspect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Enums and asset classes hold only what they are given, and nothing is drawn. Meshes combine
    /// and build primitive shapes on the CPU. Renderers hand out per-renderer material copies on
    /// first use of material or materials, and keep copies of property blocks per slot. Graphics
    /// keeps two lists of instanced draws, and BeginFrame moves the current frame's draws into the
    /// last-frame list. The camera's view ray and Camera.main are computed from the found cameras
    /// and the screen.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }
    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> ByName = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        internal static readonly Dictionary<int, object> Globals = new Dictionary<int, object>();

        /// <summary>
        /// This stub reports every shader as supported, unlike Unity, which reports whether the
        /// shader can run on the current hardware.
        /// </summary>
        public bool isSupported => true;

        internal static Shader Named(string name)
        {
            if (!ByName.TryGetValue(name, out var s) || s == null) ByName[name] = s = new Shader { name = name };
            return s;
        }

        private static readonly HashSet<string> BuiltIn = new HashSet<string>
        {
            "Standard", "Sprites/Default", "Unlit/Color", "Universal Render Pipeline/Lit",
            "Universal Render Pipeline/Unlit", "Universal Render Pipeline/Particles/Unlit",
        };

        /// <summary>A built-in shader, or one already loaded from the project, by name; else null.</summary>
        public static Shader Find(string name) =>
            name != null && (BuiltIn.Contains(name) || ByName.ContainsKey(name)) ? Named(name) : null;

        public static int PropertyToID(string name)
        {
            if (!Ids.TryGetValue(name, out var id)) Ids[name] = id = Ids.Count + 1;
            return id;
        }

        public static void SetGlobalColor(int id, Color c) => Globals[id] = c;
        public static void SetGlobalColor(string name, Color c) => Globals[PropertyToID(name)] = c;
        public static void SetGlobalVector(int id, Vector4 v) => Globals[id] = v;
        public static void SetGlobalFloat(int id, float v) => Globals[id] = v;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public bool enableInstancing { get; set; }

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            enableInstancing = source.enableInstancing;
            foreach (var kv in source._props) _props[kv.Key] = kv.Value;
        }

        internal override Object CloneAsset() => new Material(this);

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        /// <summary>
        /// This stub answers true for any name, unlike Unity, which answers false for properties
        /// the material's shader does not declare.
        /// </summary>
        public bool HasProperty(string name) => true;
        public void SetColor(string name, Color c) => _props[name] = c;
        public Color GetColor(string name) => _props.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float v) => _props[name] = v;
        public float GetFloat(string name) => _props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int v) => _props[name] = v;
        public void SetVector(string name, Vector4 v) => _props[name] = v;
        public void SetTexture(string name, Texture t) => _props[name] = t;
        public Texture GetTexture(string name) => _props.TryGetValue(name, out var v) ? v as Texture : null;
        public void SetTextureScale(string name, Vector2 s) => _props[name + "_ST.scale"] = s;
        public Vector2 GetTextureScale(string name) => _props.TryGetValue(name + "_ST.scale", out var v) && v is Vector2 s ? s : Vector2.one;
        public void SetTextureOffset(string name, Vector2 o) => _props[name + "_ST.offset"] = o;
        public Vector2 GetTextureOffset(string name) => _props.TryGetValue(name + "_ST.offset", out var v) && v is Vector2 o ? o : Vector2.zero;
        public void EnableKeyword(string keyword) => _props["keyword:" + keyword] = true;
        public void DisableKeyword(string keyword) => _props.Remove("keyword:" + keyword);

        /// <summary>The colour the material draws with: _BaseColor, else _Color, else white.</summary>
        public Color ShownColor => _props.TryGetValue("_BaseColor", out var b) && b is Color bc ? bc : GetColor("_Color");
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> Values = new Dictionary<int, object>();
        public void SetColor(int id, Color c) => Values[id] = c;
        public void SetColor(string name, Color c) => Values[Shader.PropertyToID(name)] = c;
        public void SetFloat(int id, float v) => Values[id] = v;
        public void Clear() => Values.Clear();
        public bool isEmpty => Values.Count == 0;
    }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        private Color32[] _pixels;
        public TextureFormat format { get; }
        public int Applied { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            _pixels = new Color32[width * height];
        }

        public void SetPixels32(Color32[] pixels) => _pixels = (Color32[])pixels.Clone();
        /// <summary>
        /// This stub indexes the array directly, so coordinates outside the texture throw, unlike
        /// Unity, which wraps or clamps them by wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) => _pixels[y * width + x];
        public void Apply(bool updateMipmaps) => Applied++;
        public void Apply() => Applied++;
    }

    public sealed class RenderTexture : Texture
    {
        public int antiAliasing { get; set; } = 1;
        public int depth { get; }
        public bool Released { get; private set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public void Release() => Released = true;
        /// <summary>
        /// This stub always succeeds and allocates nothing, unlike Unity, which can fail to create
        /// the texture.
        /// </summary>
        public bool Create() => true;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
    }

    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Bounds _bounds;
        public Vector3[] normals { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int subMeshCount { get; set; } = 1;
        public Rendering.IndexFormat indexFormat { get; set; }

        public int vertexCount => _vertices.Length;
        /// <summary>A copy, as the engine hands one out.</summary>
        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Bounds bounds { get => _bounds; set => _bounds = value; }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { _bounds = default; return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            _bounds = b;
        }

        /// <summary>
        /// This stub sets each normal to the vertex position's direction from the origin and
        /// ignores the triangles, unlike Unity, which averages the normals of the faces that share
        /// a vertex.
        /// </summary>
        public void RecalculateNormals() => normals = _vertices.Select(v => v.normalized).ToArray();
        /// <summary>
        /// This stub keeps uv and bounds, unlike Unity, which clears all vertex data.
        /// </summary>
        public void Clear() { _vertices = new Vector3[0]; triangles = new int[0]; colors = new Color[0]; normals = new Vector3[0]; }

        /// <summary>Joins the meshes, each moved by its matrix, into this one.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();
            var cols = new List<Color>();
            foreach (var c in combine)
            {
                if (c.mesh == null) continue;
                int start = verts.Count;
                verts.AddRange(c.mesh._vertices.Select(v => useMatrices ? c.transform.MultiplyPoint3x4(v) : v));
                tris.AddRange(c.mesh.triangles.Select(i => i + start));
                cols.AddRange(c.mesh.colors.Length == c.mesh._vertices.Length ? c.mesh.colors : Enumerable.Repeat(Color.white, c.mesh._vertices.Length));
            }
            _vertices = verts.ToArray();
            triangles = tris.ToArray();
            colors = cols.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : Math.Max(1, combine.Length);
            RecalculateBounds();
        }

        internal override Object CloneAsset()
        {
            var copy = (Mesh)MemberwiseClone();
            copy._vertices = (Vector3[])_vertices.Clone();
            copy.normals = (Vector3[])normals.Clone();
            copy.triangles = (int[])triangles.Clone();
            copy.colors = (Color[])colors.Clone();
            copy.uv = (Vector2[])uv.Clone();
            copy.ResetId();
            return copy;
        }

        /// <summary>The mesh of a primitive: a unit sphere, cylinder, cube or quad around the origin.</summary>
        internal static Mesh Primitive(PrimitiveType type)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();
            switch (type)
            {
                case PrimitiveType.Sphere:
                // In this stub a capsule gets the sphere's mesh, unlike Unity, whose capsule is
                // twice as tall as it is wide.
                case PrimitiveType.Capsule:
                    const int rings = 16, segs = 24;
                    for (int r = 0; r <= rings; r++)
                        for (int s = 0; s <= segs; s++)
                        {
                            float th = MathF.PI * r / rings, ph = 2f * MathF.PI * s / segs;
                            verts.Add(new Vector3(MathF.Sin(th) * MathF.Cos(ph), MathF.Cos(th), MathF.Sin(th) * MathF.Sin(ph)) * 0.5f);
                        }
                    for (int r = 0; r < rings; r++)
                        for (int s = 0; s < segs; s++)
                        {
                            int a = r * (segs + 1) + s, b = a + segs + 1;
                            tris.AddRange(new[] { a, b, a + 1, a + 1, b, b + 1 });
                        }
                    break;
                // This stub's cylinder has only a side wall and no end caps, unlike Unity's, which
                // is closed at both ends.
                case PrimitiveType.Cylinder:
                    const int sides = 20;
                    for (int s = 0; s <= sides; s++)
                    {
                        float ph = 2f * MathF.PI * s / sides;
                        verts.Add(new Vector3(MathF.Cos(ph) * 0.5f, -1f, MathF.Sin(ph) * 0.5f));
                        verts.Add(new Vector3(MathF.Cos(ph) * 0.5f, 1f, MathF.Sin(ph) * 0.5f));
                    }
                    for (int s = 0; s < sides; s++)
                    {
                        int a = s * 2;
                        tris.AddRange(new[] { a, a + 1, a + 2, a + 2, a + 1, a + 3 });
                    }
                    break;
                case PrimitiveType.Quad:
                case PrimitiveType.Plane:
                    float e = type == PrimitiveType.Plane ? 5f : 0.5f;
                    verts.AddRange(new[] { new Vector3(-e, 0, -e), new Vector3(e, 0, -e), new Vector3(-e, 0, e), new Vector3(e, 0, e) });
                    tris.AddRange(new[] { 0, 2, 1, 1, 2, 3 });
                    break;
                default:
                    for (int i = 0; i < 8; i++) verts.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                    tris.AddRange(new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 });
                    break;
            }
            var mesh = new Mesh { name = type.ToString(), vertices = verts.ToArray(), triangles = tris.ToArray() };
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
        public int subMeshIndex;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get { if (sharedMesh != null && !_own) { sharedMesh = (Mesh)sharedMesh.CloneAsset(); _own = true; } return sharedMesh; }
            set { sharedMesh = value; _own = true; }
        }
        private bool _own;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];
        private readonly Dictionary<int, MaterialPropertyBlock> _blocks = new Dictionary<int, MaterialPropertyBlock>();
        private bool _instanced;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>
        /// This stub returns a unit box at the transform's position, unlike Unity, which returns
        /// the world-space bounds of the rendered geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.one);

        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set { if (_materials.Length == 0) _materials = new Material[1]; else _materials = (Material[])_materials.Clone(); _materials[0] = value; _instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_materials.Clone();
            set { _materials = (Material[])(value ?? new Material[0]).Clone(); _instanced = false; }
        }

        /// <summary>This renderer's own copy of its first material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!_instanced && _materials.Length > 0 && _materials[0] != null)
                {
                    _materials = (Material[])_materials.Clone();
                    _materials[0] = new Material(_materials[0]) { name = _materials[0].name + " (Instance)" };
                    _instanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; _instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    _materials = _materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    _instanced = true;
                }
                return (Material[])_materials.Clone();
            }
            set { sharedMaterials = value; _instanced = true; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock block, int index)
        {
            block.Values.Clear();
            if (_blocks.TryGetValue(index, out var b)) foreach (var kv in b.Values) block.Values[kv.Key] = kv.Value;
        }
        public void GetPropertyBlock(MaterialPropertyBlock block) => GetPropertyBlock(block, -1);

        public void SetPropertyBlock(MaterialPropertyBlock block, int index)
        {
            var copy = new MaterialPropertyBlock();
            if (block != null) foreach (var kv in block.Values) copy.Values[kv.Key] = kv.Value;
            _blocks[index] = copy;
        }
        public void SetPropertyBlock(MaterialPropertyBlock block) => SetPropertyBlock(block, -1);

        /// <summary>The colour a property block sets on a material slot, if any.</summary>
        public Color? BlockColor(int index) =>
            _blocks.TryGetValue(index, out var b) ? b.Values.Values.OfType<Color>().Cast<Color?>().FirstOrDefault() : null;

        internal override Component CloneComponent()
        {
            var copy = (Renderer)base.CloneComponent();
            copy._materials = (Material[])_materials.Clone();
            return copy;
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public struct RenderParams
    {
        public Material material;
        public ShadowCastingMode shadowCastingMode;
        public bool receiveShadows;
        public Bounds worldBounds;
        public int layer;
        public RenderParams(Material mat) : this() { material = mat; shadowCastingMode = ShadowCastingMode.On; receiveShadows = true; }
    }

    /// <summary>Records the instanced draws of the current frame.</summary>
    public static class Graphics
    {
        public readonly struct Draw
        {
            public readonly Mesh Mesh;
            public readonly Material Material;
            public readonly int Count;
            public Draw(Mesh mesh, Material material, int count) { Mesh = mesh; Material = material; Count = count; }
        }

        private static readonly List<Draw> _draws = new List<Draw>();
        private static readonly List<Draw> _lastFrame = new List<Draw>();

        /// <summary>The draws of the frame that last finished, and of the current one.</summary>
        public static IReadOnlyList<Draw> LastFrameDraws => _lastFrame;
        public static IReadOnlyList<Draw> Draws => _draws;

        internal static void BeginFrame()
        {
            _lastFrame.Clear();
            _lastFrame.AddRange(_draws);
            _draws.Clear();
        }

        public static void RenderMeshInstanced<T>(in RenderParams rparams, Mesh mesh, int submeshIndex, T[] instanceData, int instanceCount = -1, int startInstance = 0) where T : unmanaged
        {
            int count = instanceCount < 0 ? instanceData.Length - startInstance : instanceCount;
            _draws.Add(new Draw(mesh, rparams.material, count));
        }
    }

    public static class RenderSettings
    {
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
        public static SphericalHarmonicsL2 ambientProbe { get; set; }
        public static Light sun { get; set; }
        public static Material skybox { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.white;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static float fogDensity { get; set; } = 0.01f;
    }

    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f);
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }
        public float aspect => targetTexture != null ? targetTexture.width / (float)targetTexture.height : Screen.width / (float)Screen.height;

        /// <summary>The enabled camera tagged MainCamera, else one named "Main Camera".</summary>
        public static Camera main =>
            FrameLoop.FindAll<Camera>().Where(c => c.enabled).OrderBy(c => c.tag == "MainCamera" ? 0 : 1)
                .FirstOrDefault(c => c.tag == "MainCamera" || c.gameObject.name == "Main Camera");

        /// <summary>The ray from the near plane through a viewport point ((0,0) bottom-left, (1,1) top-right).</summary>
        public Ray ViewportPointToRay(Vector3 p)
        {
            float tan = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((p.x * 2f - 1f) * tan * aspect, (p.y * 2f - 1f) * tan, 1f);
            var rot = transform.rotation;
            return new Ray(transform.position + rot * (local * nearClipPlane), rot * local);
        }

    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public float shadowStrength { get; set; } = 1f;
        public float shadowBias { get; set; } = 0.05f;
        public float shadowNormalBias { get; set; } = 0.4f;
    }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }

        /// <summary>The outermost canvas above this one, or this one.</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() is Canvas c && c != null) root = c;
                return root;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum IndexFormat { UInt16, UInt32 }

    public struct SphericalHarmonicsL2
    {
        public Color Ambient { get; private set; }
        public void AddAmbientLight(Color c) => Ambient += c;
        public void Clear() => Ambient = default;
    }

    public class RenderPipelineAsset : ScriptableObject { }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset currentRenderPipeline { get; set; } = new Universal.UniversalRenderPipelineAsset();
        /// <summary>
        /// This stub makes this property another name for currentRenderPipeline, unlike Unity,
        /// where the default and current pipelines are separate settings.
        /// </summary>
        public static RenderPipelineAsset defaultRenderPipeline { get => currentRenderPipeline; set => currentRenderPipeline = value; }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        public float renderScale { get; set; } = 1f;
        public float shadowDistance { get; set; } = 50f;
    }
}

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }
}
