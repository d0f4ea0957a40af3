/*
 * Keeps the ground built as a grid of square chunks in a rectangle around the camera. Each frame,
 * Update gets that rectangle from VisibleRect, hides and pools chunks that have fallen well
 * outside it, and builds a few missing ones, nearest first. All chunks share one vertex layout
 * made once in Start; only their per-vertex colours differ. ColourAt makes each colour from value
 * noise, a distance-weighted blend of biome sites and paving near towns. PickBiome and Noise
 * expose the same weights and noise to PropScatter, which is told about every chunk built or
 * released.
 */
using System.Collections.Generic;
using Game.Shared;
using UnityEngine;
using UnityEngine.Rendering;

namespace Game.Client
{
    /// <summary>
    /// Per-vertex biomes drawn on a slightly tessellated plane, no texture.
    ///
    /// Built in chunks, and only around the camera.
    /// </summary>
    public class BiomeGround : MonoBehaviour
    {
        public const float ChunkSize = 2000f;   // one 20x20 grid of quads; the tessellation is per-chunk
        public const float VertexStep = 100f;   // metres a vertex sits apart
        private const int Quads = 20;           // chunk / VertexStep
        private const int Side = 21;            // Quads + 1, so neighbouring chunks share their border vertices
        /// <summary>
        /// Upper limit on how far ground is built from the focus point when CameraRig has one.
        /// </summary>
        private const float GroundReach = 26000f;
        /// <summary>
        /// Distance over which a site's blend weight falls by a factor of e; sites more than five
        /// times this beyond the nearest one are ignored.
        /// </summary>
        private const float Blend = 700f;

        /// <summary>
        /// How far from the view centre the ground is built.
        /// </summary>
        public float MaxRange = 16000f;
        /// <summary>
        /// Cap on chunks built in one frame; the remaining wanted chunks are still missing next
        /// frame and get built then.
        /// </summary>
        public int BuildsPerFrame = 8;

        /// <summary>
        /// Chunks in use, keyed by chunk grid coordinates (world position divided by ChunkSize,
        /// floored).
        /// </summary>
        private readonly Dictionary<Vector2Int, Chunk> _live = new Dictionary<Vector2Int, Chunk>();
        /// <summary>
        /// Hidden chunks kept for reuse, so meshes and GameObjects are not created and destroyed
        /// while scrolling.
        /// </summary>
        private readonly Stack<Chunk> _pool = new Stack<Chunk>();
        /// <summary>
        /// Scratch lists refilled in every Update, kept as fields so the per-frame pass does not
        /// allocate.
        /// </summary>
        private readonly List<Vector2Int> _wanted = new List<Vector2Int>();
        private readonly List<Vector2Int> _drop = new List<Vector2Int>();

        /// <summary>
        /// Used both for ground at negative coordinates and as the camera background, so the two
        /// read as one surface.
        /// </summary>
        private static readonly Color Deep = new Color(0.09f, 0.09f, 0.10f);
        private static readonly Color Paving = new Color(0.37f, 0.35f, 0.31f);

        /// <summary>
        /// Layout shared by every chunk mesh, made once by BuildSharedGeometry before any chunk
        /// exists.
        /// </summary>
        private UnityEngine.Vector3[] _verts;
        private UnityEngine.Vector3[] _normals;
        private int[] _tris;
        /// <summary>
        /// One colour buffer refilled by each BuildChunk before it goes onto that chunk's mesh.
        /// </summary>
        private readonly Color[] _colours = new Color[Side * Side];
        private Material _material;
        private bool _linear;
        private PropScatter _props;

        /// <summary>
        /// ThreadStatic gives each thread its own scratch array, so ColourAt and PickBiome can run
        /// on different threads without overwriting each other's distances.
        /// </summary>
        [System.ThreadStatic] private static float[] SiteDist;

        /// <summary>
        /// Pairs a chunk's GameObject with its mesh so the two are pooled and reused together.
        /// </summary>
        private sealed class Chunk
        {
            public GameObject Go;
            public Mesh Mesh;
        }

        // -------------------------------------------------------------- lifecycle

        private void Start()
        {
            // In linear colour space the authored sRGB vertex colours are converted in BuildChunk
            // so they show as written.
            _linear = QualitySettings.activeColorSpace == ColorSpace.Linear;
            _material = CreateMaterial();

            // The shared arrays must exist before Update can reach NewChunk.
            BuildSharedGeometry();
            PaintTheVoid();

            // its own component so Colour here and the props agree on one function, whatever the noise turns into.
            // added before the first BuildChunk, or the first chunks go up with nothing in them
            _props = gameObject.AddComponent<PropScatter>();
            // Re-announces every live chunk to PropScatter, so it can scatter them all again.
            _props.RerollAll = delegate(PropScatter p)
            {
                foreach (Vector2Int key in _live.Keys) p.ChunkBuilt(key);
            };
        }

        private void Update()
        {
            Camera cam = Camera.main;
            // With no material the ground is never built at all.
            if (cam == null || _material == null) return;

            if (!VisibleRect(cam, out float minX, out float minY, out float maxX, out float maxY)) return;

            // Chunk range is the visible rectangle padded by one chunk per side; for example minX
            // 4500 gives floor(2.25) - 1 = 1.
            int i0 = Mathf.FloorToInt(minX / ChunkSize) - 1;
            int i1 = Mathf.FloorToInt(maxX / ChunkSize) + 1;
            int j0 = Mathf.FloorToInt(minY / ChunkSize) - 1;
            int j1 = Mathf.FloorToInt(maxY / ChunkSize) + 1;

            _drop.Clear();
            // Chunks are dropped only beyond one more chunk of margin, so a camera jittering on a
            // border does not rebuild the same chunk every frame.
            foreach (var key in _live.Keys)
                if (key.x < i0 - 1 || key.x > i1 + 1 || key.y < j0 - 1 || key.y > j1 + 1) _drop.Add(key);
            foreach (var key in _drop)
            {
                var chunk = _live[key];
                chunk.Go.SetActive(false);
                _pool.Push(chunk);
                _live.Remove(key);
                // a chunk can scroll in and out of view while its props are still queued, and the pool does
                // not care whether a chunk has prop meshes; the chunk that comes out must not inherit them
                if (_props != null) _props.ChunkReleased(key);
            }

            _wanted.Clear();
            for (int j = j0; j <= j1; j++)
                for (int i = i0; i <= i1; i++)
                {
                    var key = new Vector2Int(i, j);
                    if (!_live.ContainsKey(key)) _wanted.Add(key);
                }
            if (_wanted.Count == 0) return;

            // build outward from the camera, so what you are about to walk into is there first
            float midX = (i0 + i1 + 1) * 0.5f, midY = (j0 + j1 + 1) * 0.5f;
            if (CameraRig.Focus.HasValue)
            {
                Vector2 fs = WorldMapper.ToServer(CameraRig.Focus.Value);
                midX = fs.x / ChunkSize;
                midY = fs.y / ChunkSize;
            }
            _wanted.Sort((a, b) =>
            {
                // Squared distance from each chunk's centre (key + 0.5) to the sort centre; the
                // square root is not needed for ordering.
                float da = (a.x + 0.5f - midX) * (a.x + 0.5f - midX) + (a.y + 0.5f - midY) * (a.y + 0.5f - midY);
                float db = (b.x + 0.5f - midX) * (b.x + 0.5f - midX) + (b.y + 0.5f - midY) * (b.y + 0.5f - midY);
                return da.CompareTo(db);
            });

            int n = Mathf.Min(BuildsPerFrame, _wanted.Count);
            for (int k = 0; k < n; k++) BuildChunk(_wanted[k]);
        }

        // -------------------------------------------------------------- visibility

        private bool VisibleRect(Camera cam, out float minX, out float minY, out float maxX, out float maxY)
        {
            minX = minY = float.MaxValue;
            maxX = maxY = float.MinValue;

            var ground = new Plane(Vector3.up, Vector3.zero);
            Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
            // The ray through the screen centre fixes the origin; if it misses the ground, the
            // point under the camera is used.
            Vector2 origin = WorldMapper.ToServer(ground.Raycast(ray, out float dist) ? ray.GetPoint(dist) : new Vector3(cam.transform.position.x, 0f, cam.transform.position.z));
            float reach = MaxRange;
            if (CameraRig.Focus.HasValue)
            {
                origin = WorldMapper.ToServer(CameraRig.Focus.Value);
                // With a focus, the reach follows fog: FogEnd 4000 gives max(4000, 6000) + 3000 =
                // 9000, while a very far fog is capped at GroundReach.
                reach = Mathf.Min(GroundReach, Mathf.Max(DayNight.FogEnd, 6000f) + 3000f);
            }
            for (int k = 0; k < 4; k++)
            {
                // k = 0..3 gives viewport corners (0,0), (1,0), (0,1) and (1,1).
                float vx = (k & 1) * 1f, vy = (k >> 1) * 1f;
                Ray r = cam.ViewportPointToRay(new Vector3(vx, vy, 0f));
                Vector2 p;
                if (ground.Raycast(r, out float d)) p = WorldMapper.ToServer(r.GetPoint(d));
                else
                {
                    // A corner ray above the horizon never hits the plane, so its flat direction
                    // is pushed out to the reach instead; z is negated, matching the -j rows of
                    // the vertex layout.
                    Vector3 flat = new Vector3(r.direction.x, 0f, r.direction.z).normalized;
                    p = origin + new Vector2(flat.x, -flat.z) * reach;
                }
                // Clamping keeps a very shallow hit from stretching the rectangle beyond the reach
                // around the origin.
                p.x = Mathf.Clamp(p.x, origin.x - reach, origin.x + reach);
                p.y = Mathf.Clamp(p.y, origin.y - reach, origin.y + reach);
                minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
                minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
            }
            // The rectangle always covers at least one chunk around the origin, even when the
            // corners land close together.
            minX = Mathf.Min(minX, origin.x - ChunkSize); maxX = Mathf.Max(maxX, origin.x + ChunkSize);
            minY = Mathf.Min(minY, origin.y - ChunkSize); maxY = Mathf.Max(maxY, origin.y + ChunkSize);
            return true;
        }

        // ---------------------------------------------------------------- chunks

        private void BuildChunk(Vector2Int key)
        {
            // A pooled chunk keeps its mesh and layout; only its colours, name and position are
            // reset below.
            Chunk chunk = _pool.Count > 0 ? _pool.Pop() : NewChunk();

            float x0 = key.x * ChunkSize, y0 = key.y * ChunkSize;
            for (int j = 0; j < Side; j++)
            for (int i = 0; i < Side; i++)
            {
                // Neighbouring chunks sample the same world positions on their shared border, so
                // colours meet without a seam.
                Color c = ColourAt(x0 + i * VertexStep, y0 + j * VertexStep);
                _colours[j * Side + i] = _linear ? c.linear : c;
            }
            chunk.Mesh.colors = _colours;

            chunk.Go.name = "Ground " + key.x + "," + key.y;
            chunk.Go.transform.position = WorldMapper.ToUnity(x0, y0);
            chunk.Go.SetActive(true);
            _live[key] = chunk;

            // Called after the chunk is in _live, so PropScatter sees it as live.
            if (_props != null) _props.ChunkBuilt(key);
        }

        private Chunk NewChunk()
        {
            Mesh mesh = new Mesh { name = "GroundChunk" };
            mesh.vertices = _verts;
            mesh.normals = _normals;
            mesh.triangles = _tris;
            mesh.colors = _colours;
            // the layout never changes, so the bounds never do either
            mesh.RecalculateBounds();

            GameObject go = new GameObject("Ground chunk");
            go.transform.SetParent(transform, false);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            MeshRenderer r = go.AddComponent<MeshRenderer>();
            r.sharedMaterial = _material;
            r.shadowCastingMode = ShadowCastingMode.Off;
            r.receiveShadows = true;

            return new Chunk { Go = go, Mesh = mesh };
        }

        private void BuildSharedGeometry()
        {
            // Vertices sit one unit apart here; the rows run along -z.
            float step = 1.0f;

            _verts = new Vector3[Side * Side];
            for (int j = 0; j < Side; j++)
                for (int i = 0; i < Side; i++)
                    _verts[j * Side + i] = new Vector3(i * step, 0f, -j * step);

            _normals = new Vector3[_verts.Length];
            for (int k = 0; k < _normals.Length; k++) _normals[k] = Vector3.up;

            _tris = new int[Quads * Quads * 6];
            int t = 0;
            for (int j = 0; j < Quads; j++)
                for (int i = 0; i < Quads; i++)
                {
                    // a, b are one row and c, d the next; each quad is split into two triangles.
                    int a = j * Side + i, b = a + 1, c = a + Side, d = c + 1;
                    _tris[t++] = a; _tris[t++] = b; _tris[t++] = c;
                    _tris[t++] = b; _tris[t++] = d; _tris[t++] = c;
                }
        }

        public static Color ColourAt(float x, float y)
        {
            // Two octaves: a broad layer at 900 and a finer one at 300 on rotated, offset axes,
            // weighted 0.65 and 0.35, so n stays within 0..1.
            float n = 0.65f * ValueNoise(x / 900f, y / 900f)
                    + 0.35f * ValueNoise((0.8f * x + 0.6f * y) / 300f + 17.3f, (0.8f * y - 0.6f * x) / 300f + 5.1f);
            float spot = ValueNoise(x / 170f + 41.7f, y / 170f + 23.9f);
            // Spot noise gives a brightness of 0.93 to 1.07 applied over everything at the end.
            float shade = 0.93f + 0.14f * spot;

            // Negative coordinates get the background colour with shading, and skip biomes and
            // towns.
            if (x < 0f || y < 0f) return Deep * shade;

            var sites = Biomes.Sites;

            float nearest = float.MaxValue;
            // reused between vertices; building tens of thousands of these per rebuild was real GC
            var d = SiteDist;
            // The buffer is reallocated only when the site count changes.
            if (d == null || d.Length != sites.Length) d = SiteDist = new float[sites.Length];
            for (int i = 0; i < sites.Length; i++)
            {
                float ox = sites[i].X - x, oy = sites[i].Y - y;
                d[i] = Mathf.Sqrt(ox * ox + oy * oy);
                if (d[i] < nearest) nearest = d[i];
            }

            Color sum = Color.black;
            float total = 0f;
            for (int i = 0; i < sites.Length; i++)
            {
                // Weights are relative to the nearest site: w = 0 gives 1, w = 700 gives about
                // 0.37, and beyond 3500 the site is skipped.
                float w = d[i] - nearest;
                if (w > Blend * 5f) continue;
                float weight = Mathf.Exp(-w / Blend);
                sum += BiomeColour(sites[i].Biome, n) * weight;
                total += weight;
            }
            // With no sites, nearest stays at float.MaxValue, total stays 0, and MossyField is
            // used.
            Color c = total > 0f ? sum / total : BiomeColour(GroundBiome.MossyField, n);

            foreach (var town in Towns.All)
            {
                float ox = town.X - x, oy = town.Y - y;
                float dist = Mathf.Sqrt(ox * ox + oy * oy);
                if (dist > town.Radius + 200f) continue;
                // Full paving inside Radius - 300, fading to none at Radius + 200; for radius
                // 1000, distance 700 gives t = 1 and 1200 gives 0. Overlapping towns apply one
                // after another.
                float t = 1f - Mathf.SmoothStep(0f, 1f, Mathf.InverseLerp(town.Radius - 300f, town.Radius + 200f, dist));
                c = Color.Lerp(c, Paving * (0.95f + 0.1f * n), t * 0.9f);
            }

            c *= shade;
            // Alpha is reset after shading, since the multiply also scaled it.
            c.a = 1f;
            return c;
        }

        /// <summary>
        /// Picks one biome by the same weights ColourAt blends, for scattering things around the ground.
        /// A prop goes to a biome because of where it sits, not because of the colour there.
        /// </summary>
        public static GroundBiome PickBiome(float x, float y, float r)
        {
            // Same weights as ColourAt, but with no site it returns MossyField before any buffer
            // work.
            var sites = Biomes.Sites;
            if (sites.Length == 0) return GroundBiome.MossyField;

            var d = SiteDist;
            if (d == null || d.Length != sites.Length) d = SiteDist = new float[sites.Length];

            float nearest = float.MaxValue;
            for (int i = 0; i < sites.Length; i++)
            {
                float ox = sites[i].X - x, oy = sites[i].Y - y;
                d[i] = Mathf.Sqrt(ox * ox + oy * oy);
                if (d[i] < nearest) nearest = d[i];
            }

            float total = 0f;
            for (int i = 0; i < sites.Length; i++)
            {
                float w = d[i] - nearest;
                // Distances are overwritten with weights in place; the next call recomputes them.
                d[i] = w > Blend * 5f ? 0f : Mathf.Exp(-w / Blend);
                total += d[i];
            }

            // r is scaled to the weight total and walked through the cumulative weights; with
            // weights 1 and 0.37 and r = 0.8, r becomes 1.096, passes the first site and leaves
            // 0.096 < 0.37, so the second site is picked.
            r *= total;
            for (int i = 0; i < sites.Length; i++)
            {
                if (r < d[i]) return sites[i].Biome;
                r -= d[i];
            }
            // Reached only when r is not below the last cumulative weight, such as r at or above
            // 1.
            return sites[sites.Length - 1].Biome;
        }

        /// <summary>The ground's own noise, the one every colour here is made of. PropScatter reuses it so
        /// props live in whichever patch they are in instead of in an independent random scatter.</summary>
        public static float Noise(float x, float y) => ValueNoise(x, y);

        /// <summary>
        /// Each biome blends between two colours by n, so noise patches show as lighter or darker
        /// areas within the biome.
        /// </summary>
        private static Color BiomeColour(GroundBiome b, float n)
        {
            switch (b)
            {
                case GroundBiome.BarrowHeath: return Color.Lerp(new Color(0.30f, 0.30f, 0.23f), new Color(0.37f, 0.33f, 0.24f), n);
                case GroundBiome.Stonecrag: return Color.Lerp(new Color(0.27f, 0.25f, 0.24f), new Color(0.18f, 0.17f, 0.17f), n);
                case GroundBiome.ThornHollow: return Color.Lerp(new Color(0.16f, 0.22f, 0.15f), new Color(0.23f, 0.21f, 0.13f), n);
                case GroundBiome.MoonlitGlade: return Color.Lerp(new Color(0.38f, 0.27f, 0.20f), new Color(0.29f, 0.23f, 0.18f), n);
                case GroundBiome.Icereach: return Color.Lerp(new Color(0.71f, 0.74f, 0.79f), new Color(0.57f, 0.62f, 0.70f), n);
                case GroundBiome.FungalGloom:
                    // FungalGloom stays dark below n = 0.64, turns orange between 0.64 and 0.71,
                    // and is fully orange above that.
                    return Color.Lerp(new Color(0.13f, 0.10f, 0.09f), new Color(0.78f, 0.25f, 0.06f), Mathf.SmoothStep(0f, 1f, Mathf.InverseLerp(0.64f, 0.71f, n)));
                default: // MossyField
                    return Color.Lerp(new Color(0.21f, 0.33f, 0.16f), new Color(0.30f, 0.40f, 0.18f), n);
            }
        }

        /// <summary>
        /// Bilinear blend of hashed values at the four integer lattice corners around (x, y); x =
        /// 2.5 gives a weight of 0.5 between the corners at 2 and 3.
        /// </summary>
        private static float ValueNoise(float x, float y)
        {
            int xi = Mathf.FloorToInt(x), yi = Mathf.FloorToInt(y);
            float xf = x - xi, yf = y - yi;
            xf = xf * xf * (3f - 2f * xf);   // hermite, so the seams between cells do not show
            yf = yf * yf * (3f - 2f * yf);

            // Corners are hashed, so the result is the same on every call and every thread, with
            // no state kept.
            float a = Hash(xi, yi), b = Hash(xi + 1, yi), c = Hash(xi, yi + 1), d = Hash(xi + 1, yi + 1);
            return Mathf.Lerp(Mathf.Lerp(a, b, xf), Mathf.Lerp(c, d, xf), yf);
        }

        /// <summary>
        /// Integer mixing with wraparound multiplication; unsigned shifts keep the sign bit from
        /// spreading into the high bits.
        /// </summary>
        private static float Hash(int x, int y)
        {
            int h = x * 374761393 + y * 668265263;
            h = (h ^ (int)((uint)h >> 13)) * 1274126177;
            // The low 24 bits divided by 2^24 - 1 give a value from 0 to 1 inclusive.
            return ((h ^ (int)((uint)h >> 16)) & 0xFFFFFF) / 16777215f;
        }

        // ---------------------------------------------------------------- setup

        private static Material CreateMaterial()
        {
            // with the URP package loaded Sprites/Default redraws as magenta, so the ground explicitly takes
            // the one vertex-colour shader we cook for both pipelines (A9.7b.1)
            Shader sh = Resources.Load<Shader>("Shaders/LitVertexColor") ?? Shader.Find("L2Clone/LitVertexColor") ?? Shader.Find("Sprites/Default");
            // A null material makes Update return early every frame, so no chunk is ever built.
            if (sh == null)
            {
                Debug.LogError("[BiomeGround] no vertex-colour shader in this build; the ground will not draw.");
                return null;
            }
            Debug.Log("[BiomeGround] using shader '" + sh.name + "'.");
            // Queue 2000 is Unity's opaque geometry queue.
            return new Material(sh) { renderQueue = 2000 };
        }

        // Only the uncovered corners; the plane stops sooner, so this has to be a match
        private static void PaintTheVoid()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            // Solid clear with Deep means any sky or corner the chunks leave uncovered matches the
            // ground at negative coordinates.
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.backgroundColor = new Color(Deep.r, Deep.g, Deep.b, 1f);
        }
    }
}
