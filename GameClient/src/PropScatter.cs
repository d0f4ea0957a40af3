/*
 * Places and draws ambient props for terrain chunks from a fixed hash grid, so the same
 * coordinates always yield the same layout. When a chunk is built, ChunkBuilt rolls one candidate
 * per 100-unit cell: biome table, weighted kind, density and clumping chance, then clearings
 * around towns, camps, NPCs, huts and roads. The placed props are kept per chunk and drawn each
 * frame in LateUpdate with instanced calls, limited to a range around the viewed ground. Models
 * load asynchronously: every kind first gets a primitive placeholder, then switches to prefabs if
 * any load. Each model switch or quality change discards all chunk lists and requests a reroll.
 */
using System;
using System.Collections.Generic;
using Game.Shared;
using UnityEngine;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

namespace Game.Client
{
    // Scatters ambient props over the world a chunk at a time. Each cell of a
    // fixed grid is hashed, so the prop each point gets is the same every visit
    // and in every client.
    public class PropScatter : MonoBehaviour
    {
        /// <summary>
        /// The ordinals matter: they index DensityAt and are stored as the saved preference.
        /// </summary>
        public enum Level { Off, Low, Medium, High }
        public static Level Quality = Level.High;
        // The quality level scales how many props are placed, never the draw distance.
        private static readonly float[] DensityAt = { 0f, 0.35f, 0.65f, 1f };

        /// <summary>
        /// A chunk is 20 cells on a side, so 2000 units; Roll, GatherClearings and LateUpdate all
        /// rely on that span.
        /// </summary>
        public const float CellSize = 100f;
        private const int KindCount = 9; // the composition models, by the PropKind ordinals

        /// <summary>
        /// TownMargin is added to a town's own radius, and CampCentre is a fraction of a spawn
        /// zone's radius. The NPC, road and hut distances are absolute.
        /// </summary>
        private const float TownMargin = 250f;
        private const float RoadClear = 380f;
        private const float CampCentre = 0.55f;
        private const float NpcClear = 250f;
        private const float HutClear = 450f;

        // One table per biome, indexed by the biome the ground picks.
        private static readonly Table[] Tables =
        {
            // Grass_Green
            new Table(0.22f, (PropKind.Tree,30), (PropKind.Bush,15), (PropKind.Rock,8), (PropKind.Grass,37), (PropKind.Flower,10)),
            // Waterlands_Grass
            new Table(0.16f, (PropKind.Pine,10), (PropKind.Bush,15), (PropKind.Rock,25), (PropKind.Grass,50)),
            // DeadLands_Ground
            new Table(0.10f, (PropKind.DeadTree,30), (PropKind.Rock,55), (PropKind.DryGrass,15)),
            // Scrubland
            new Table(0.22f, (PropKind.TwistedTree,15), (PropKind.DeadTree,15), (PropKind.Bush,25), (PropKind.Grass,45)),
            // SnowGrass
            new Table(0.18f, (PropKind.Pine,35), (PropKind.Rock,35), (PropKind.DryGrass,30)),
            // MountainBases
            new Table(0.14f, (PropKind.Pine,60), (PropKind.Rock,40)),
            // ChasmRock — near-bare by design, so empty bands are not gaps in generation.
            new Table(0.08f, (PropKind.DeadTree,20), (PropKind.Rock,80)),
        };

        /// <summary>
        /// Density is the base chance that a cell keeps its candidate. Weights are relative and
        /// need not sum to 100, because PickKind divides by their total.
        /// </summary>
        private readonly struct Table
        {
            public readonly float Density;
            public readonly PropKind[] Kinds;
            public readonly float[] Weights;

            public Table(float density, params (PropKind kind, float weight)[] rows)
            {
                Density = density;
                Kinds = new PropKind[rows.Length];
                Weights = new float[rows.Length];
                for (int i = 0; i < rows.Length; i++)
                {
                    Kinds[i] = rows[i].kind;
                    Weights[i] = rows[i].weight;
                }
            }
        }

        // `Materials` has one entry per submesh of `Mesh`; `Local` takes a model's
        // own space to unit height with its base centred on the origin, so a kind's
        // models share a size.
        private sealed class Variant
        {
            /// <summary>
            /// Gathered is refilled every frame with the world matrices of this part's instances.
            /// </summary>
            public PropKind Kind;
            public Mesh Mesh;
            public Material[] Materials;
            public Matrix4x4 Local;
            public readonly List<Matrix4x4> Gathered = new();
        }
        /// <summary>
        /// _parts[k] and _modelOf[k] are parallel lists: entry i is a mesh part and the model it
        /// belongs to. A prefab with several meshes adds several parts under one model index.
        /// </summary>
        private readonly List<Variant>[] _parts = new List<Variant>[KindCount];
        private readonly List<int>[] _modelOf = new List<int>[KindCount];
        /// <summary>
        /// The number of models for each kind. Roll uses it to choose a model, so changing it moves
        /// props onto other models and a reroll is needed.
        /// </summary>
        private readonly int[] _modelCount = new int[KindCount];
        private Material _placeholderMaterial;
        private bool _linear;
        private bool _modelsReady;
        /// <summary>
        /// Set from load callbacks and acted on at the next LateUpdate, so the lists are rebuilt in
        /// the frame loop.
        /// </summary>
        private bool _rerollPending;
        /// <summary>
        /// Invoked after all chunk lists are discarded. Chunks get props again only through
        /// ChunkBuilt.
        /// </summary>
        public Action<PropScatter> RerollAll;

        private readonly Dictionary<Vector2Int, List<Placed>> _chunks = new();
        private readonly Stack<List<Placed>> _pool = new();
        /// <summary>
        /// Every part of every kind, flattened so that drawing can walk a single list.
        /// </summary>
        private readonly List<Variant> _all = new();
        /// <summary>
        /// Reused staging array; each instanced draw gets at most 1023 matrices.
        /// </summary>
        private readonly Matrix4x4[] _batch = new Matrix4x4[1023];
        private readonly List<Vector3> _circles = new();
        private static Mesh _sphere, _cylinder, _cone;
        /// <summary>
        /// Maps each source material to its instancing-enabled copy, so each material is copied
        /// only once.
        /// </summary>
        private readonly Dictionary<Material, Material> _instanced = new();

        /// <summary>
        /// When scenery is off the range is zero; otherwise props reach as far as the fog end.
        /// </summary>
        public static float Range => Quality == Level.Off ? 0f : DayNight.FogEnd;

        // ---- quality ----

        // Read at Awake; a stored value out of range is clamped to a valid level.
        public static void LoadQuality() =>
            Quality = (Level)Mathf.Clamp(PlayerPrefs.GetInt(Pref, (int)Level.High), 0, (int)Level.High);

        /// <summary>
        /// PlayerPrefs key shared by LoadQuality and SetQuality.
        /// </summary>
        public const string Pref = "gfx.scenery";
        public static event Action QualityChanged;

        /// <summary>
        /// Saves the level at once and notifies listeners. Through OnQualityChanged this clears
        /// every chunk and starts a reroll.
        /// </summary>
        public static void SetQuality(Level q)
        {
            Quality = q;
            PlayerPrefs.SetInt(Pref, (int)q);
            QualityChanged?.Invoke();
        }

        private void Awake()
        {
            // Coloured uses this to turn placeholder colours into linear values when the project
            // renders in linear space.
            _linear = QualitySettings.activeColorSpace == ColorSpace.Linear;
            LoadQuality();
            LoadModels();
            // The event is static and outlives this object, so OnDestroy must unsubscribe.
            QualityChanged += OnQualityChanged;
        }

        private void OnDestroy() { QualityChanged -= OnQualityChanged; }

        private void OnQualityChanged()
        {
            // Rerolling is deterministic — the level only chooses how much of the
            // shared list is shown — so nothing is lost by discarding the lists.
            foreach (var list in _chunks.Values) { list.Clear(); _pool.Push(list); }
            _chunks.Clear();
            RerollAll?.Invoke(this);
        }

        /// <summary>
        /// Reuses a pooled list when one exists. If scenery is off or models are not ready, the
        /// chunk is still registered with an empty list, so a later reroll finds it.
        /// </summary>
        public void ChunkBuilt(Vector2Int key)
        {
            var list = _pool.Count > 0 ? _pool.Pop() : new List<Placed>();
            if (Quality != Level.Off && _modelsReady) Roll(key, list);
            _chunks[key] = list;
        }

        /// <summary>
        /// Unknown keys are ignored. The list is cleared before pooling, so a later ChunkBuilt
        /// starts empty.
        /// </summary>
        public void ChunkReleased(Vector2Int key)
        {
            if (!_chunks.TryGetValue(key, out var list)) return;
            list.Clear(); _pool.Push(list);
            _chunks.Remove(key);
        }

        // One candidate per cell of the chunk: jittered inside the cell, its biome
        // picks the table, the table picks the kind, and density decides whether it stays.
        private void Roll(Vector2Int key, List<Placed> into)
        {
            // Example: chunk (2, 3) starts at (4000, 6000) and ends at (6000, 8000).
            float span = CellSize * 20f;
            float ox = key.x * span, oy = key.y * span;
            // A chunk lying wholly below zero on either axis cannot hold a prop, because
            // candidates with negative coordinates are dropped below.
            if (ox + span <= 0f || oy + span <= 0f) return; // negative edge
            // Fills the shared _circles list for this chunk; Blocked reads it, so this must run
            // before the loop.
            GatherClearings(ox, oy);
            float density = DensityAt[(int)Quality];
            const int cells = 20;
            // ox / CellSize is key times 20, so rounding only removes float error and gives the
            // chunk's first cell index.
            int cx0 = Mathf.RoundToInt(ox / CellSize), cy0 = Mathf.RoundToInt(oy / CellSize);
            for (int gy = 0; gy < cells; gy++)
            {
                for (int gx = 0; gx < cells; gx++)
                {
                    int cx = cx0 + gx, cy = cy0 + gy;
                    // The jitter spans 0.1 to 0.9 of a cell, so a prop is at least 10 units from
                    // its cell edge. Neighbours are then at least 20 units apart along that axis.
                    float x = (cx + 0.1f + 0.8f * Rand(cx, cy, 1)) * CellSize;
                    float y = (cy + 0.1f + 0.8f * Rand(cx, cy, 2)) * CellSize;
                    if (x < 0f || y < 0f) continue;
                    // Each salt from 1 to 8 gives an independent value for the same cell, so
                    // biome, kind, keep test, model, size and yaw do not correlate.
                    var table = Tables[(int)BiomeGround.PickBiome(x, y, Rand(cx, cy, 3))];
                    var kind = PickKind(in table, Rand(cx, cy, 4));
                    // Example: Grass_Green grass at High gives 0.22 × 1 × 1 = 0.22. At Low it
                    // gives 0.22 × 0.35 = 0.077.
                    float chance = table.Density * density * Clumping(kind, x, y);
                    // The cheap hash test runs first, so the clearing and road checks run only for
                    // candidates that survive it.
                    if (Rand(cx, cy, 5) >= chance || Blocked(x, y, kind)) continue;
                    int models = _modelCount[(int)kind];
                    // The Min guards the index; with 3 models and r = 0.9 the result is model 2.
                    int model = Mathf.Min(models - 1, (int)(Rand(cx, cy, 6) * models));
                    // Models are unit height, so this is the final height. A Tree ranges from 4.2
                    // × 0.75 = 3.15 to 4.2 × 1.25 = 5.25.
                    float size = BaseSize(kind) * (0.75f + 0.5f * Rand(cx, cy, 7));
                    float yaw = Rand(cx, cy, 8) * 360f;
                    var m = Matrix4x4.TRS(WorldMapper.ToUnity(x, y), Quaternion.Euler(0f, yaw, 0f), Vector3.one * size);
                    // The kind sits in the low 8 bits and the model index above them; LateUpdate
                    // unpacks it the same way.
                    into.Add(new Placed { Kind = (int)kind | (model << 8), M = m, At = new Vector2(x, y) });
                }
            }
        }

        /// <summary>
        /// Walks the cumulative weights. Example: Grass_Green with r = 0.5 becomes 50, passes Tree
        /// (30) leaving 20, passes Bush (15) leaving 5, and stops at Rock (8).
        /// </summary>
        private static PropKind PickKind(in Table t, float r)
        {
            float total = 0f;
            foreach (float w in t.Weights) total += w;
            r *= total;
            for (int i = 0; i < t.Kinds.Length; i++)
            {
                if (r < t.Weights[i]) return t.Kinds[i];
                r -= t.Weights[i];
            }
            // Reached only if float rounding leaves r at or past the last weight; it falls back to
            // the last kind.
            return t.Kinds[t.Kinds.Length - 1];
        }

        private static float BaseSize(PropKind k) => k switch
        {
            PropKind.Tree => 4.2f, PropKind.TwistedTree => 4.0f, PropKind.Pine => 4.8f, PropKind.DeadTree => 3.4f,
            PropKind.Bush => 1.0f, PropKind.Rock => 0.9f, PropKind.Flower => 0.45f, _ => 0.55f,
        };
        private static bool IsTall(PropKind k) => k == PropKind.Tree || k == PropKind.Pine || k == PropKind.TwistedTree || k == PropKind.DeadTree;

        /// <summary>
        /// Returns a multiplier on the keep chance. Trees and bushes use broad noise, so they
        /// gather into groves and thin out between them. Rocks use a finer noise, and all other
        /// kinds stay even.
        /// </summary>
        private static float Clumping(PropKind kind, float x, float y)
        {
            if (IsTall(kind) || kind == PropKind.Bush)
            {
                float v = BiomeGround.Noise(x / 1500f + 3.7f, y / 1500f + 9.1f);
                // Noise at or below 0.35 gives 0.15, and at or above 0.8 gives 0.15 + 2.1 = 2.25,
                // with a smooth ramp between.
                return 0.15f + 2.1f * Mathf.SmoothStep(0f, 1f, Mathf.InverseLerp(0.35f, 0.8f, v));
            }
            if (kind == PropKind.Rock) return 0.4f + 1.4f * BiomeGround.Noise(x / 600f + 51.3f, y / 600f + 7.7f);
            return 1f;
        }

        // ---- clearings ----

        // Circles as (x, y, radius), gathered once per chunk.
        private void GatherClearings(float ox, float oy)
        {
            _circles.Clear();
            float x0 = ox, y0 = oy, x1 = ox + CellSize * 20f, y1 = oy + CellSize * 20f;
            // Keeps a circle only when its bounding square touches the chunk square, so Blocked
            // skips far-off towns and NPCs.
            void Add(float x, float y, float r)
            {
                if (x + r < x0 || x - r > x1 || y + r < y0 || y - r > y1) return;
                _circles.Add(new Vector3(x, y, r));
            }
            foreach (var t in Towns.All) Add(t.X, t.Y, t.Radius + TownMargin);
            foreach (var z in WorldMap.SpawnZones) Add(z.X, z.Y, z.Radius * CampCentre);
            foreach (var n in WorldMap.Npcs) Add(n.X, n.Y, NpcClear);
            foreach (var p in Buildings.HutSpots) Add(p.x, p.y, HutClear);
        }

        private bool Blocked(float x, float y, PropKind kind)
        {
            // Grass, dry grass and flowers use 0.75 of every clearance. A town of radius 500
            // clears 750 for trees but only 562.5 for grass.
            float grass = kind == PropKind.Grass || kind == PropKind.DryGrass || kind == PropKind.Flower ? 0.75f : 1f;
            foreach (var c in _circles)
            {
                float dx = c.x - x, dy = c.y - y, r = c.z * grass;
                // Compares squared distances, so no square root is taken.
                if (dx * dx + dy * dy < r * r) return true;
            }
            // Roads are checked on every call, not gathered per chunk like the circles.
            foreach (var r in WorldMap.Roads)
                if (r.DistanceTo(x, y) < RoadClear * grass) return true;
            return false;
        }

        // ---- hash noise ----

        // A 32-bit integer hash of the cell and salt, mapped onto [0,1): the same
        // inputs give the same value every time and on every client.
        private static float Rand(int x, int y, int salt)
        {
            // Multiplications wrap modulo 2^32, so the result is the same on every platform.
            unchecked
            {
                uint n = (uint)x * 73856093u ^ (uint)y * 19349663u ^ (uint)salt * 83492791u;
                n = (n ^ (n >> 15)) * 0x85EBCA77u;
                n = (n ^ (n >> 13)) * 0xC2B2AE3Du;
                n = n ^ (n >> 16);
                // The low 24 bits divided by 2^24 give a value from 0 up to, but never reaching,
                // 1.
                return (n & 0xFFFFFF) / 16777216f;
            }
        }

        // ---- drawing ----

        private void LateUpdate()
        {
            if (_rerollPending) { _rerollPending = false; OnQualityChanged(); } // the models arrived
            // Models arriving can set the pending flag before any chunk exists; the reroll then
            // just empties an empty dictionary.
            if (Quality == Level.Off || _chunks.Count == 0) return;
            var cam = Camera.main;
            if (cam == null) return;

            // Props are centred on where the view meets the ground plane at height zero. If the
            // centre ray misses, the camera's ground position is used.
            var plane = new Plane(Vector3.up, Vector3.zero);
            var centre = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
            Vector2 near = WorldMapper.ToServer(plane.Raycast(centre, out float t) ? centre.GetPoint(t)
                                                : new Vector3(cam.transform.position.x, 0f, cam.transform.position.z));
            // The middle of the visible ground along the view, between where the
            // bottom and top screen edges meet the ground.
            if (plane.Raycast(cam.ViewportPointToRay(new Vector3(0.5f, 0f, 0f)), out float ta) &&
                plane.Raycast(cam.ViewportPointToRay(new Vector3(0.5f, 1f, 0f)), out float tb))
                near = (WorldMapper.ToServer(cam.ViewportPointToRay(new Vector3(0.5f, 0f, 0f)).GetPoint(ta))
                      + WorldMapper.ToServer(cam.ViewportPointToRay(new Vector3(0.5f, 1f, 0f)).GetPoint(tb))) * 0.5f;
            // A camera focus, when present, overrides both estimates.
            if (CameraRig.Focus.HasValue) near = WorldMapper.ToServer(CameraRig.Focus.Value);
            float range = Range, range2 = range * range;

            // The previous frame's instances are discarded before gathering.
            foreach (var v in _all) v.Gathered.Clear();
            float chunk = CellSize * 20f;
            foreach (var kv in _chunks)
            {
                // Clamping gives the nearest point of the chunk square to the centre, so a whole
                // chunk beyond range is skipped without testing its props.
                float fx = Mathf.Clamp(near.x, kv.Key.x * chunk, (kv.Key.x + 1) * chunk);
                float fy = Mathf.Clamp(near.y, kv.Key.y * chunk, (kv.Key.y + 1) * chunk);
                if ((fx - near.x) * (fx - near.x) + (fy - near.y) * (fy - near.y) > range2) continue;
                foreach (var p in kv.Value)
                {
                    if ((p.At - near).sqrMagnitude > range2) continue;
                    int kind = p.Kind & 0xFF, model = p.Kind >> 8;
                    var list = _parts[kind]; var modelOf = _modelOf[kind];
                    // Every part of the chosen model gets the instance. Local is applied first, so
                    // the part is fitted to unit height before the prop's own size, yaw and
                    // position.
                    for (int i = 0; i < list.Count; i++)
                        if (modelOf[i] == model) list[i].Gathered.Add(p.M * list[i].Local);
                }
            }
            // Props cast shadows only at the highest shadow setting, and they never receive them.
            var shadow = DayNight.ShadowQuality == DayNight.Shadows.All ? ShadowCastingMode.On : ShadowCastingMode.Off;
            foreach (var v in _all)
            {
                int n = v.Gathered.Count;
                if (n == 0) continue;
                for (int si = 0; si < v.Materials.Length; si++)
                {
                    var rp = new RenderParams(v.Materials[si])
                    {
                        shadowCastingMode = shadow,
                        receiveShadows = false,
                        worldBounds = new Bounds(WorldMapper.ToUnity(near.x, near.y), Vector3.one * (range * WorldMapper.Scale * 2f + 20f))
                    };
                    // Example: 2500 instances are drawn as 1023, 1023 and 454.
                    for (int done = 0; done < n; done += _batch.Length)
                    {
                        int count = Mathf.Min(_batch.Length, n - done);
                        v.Gathered.CopyTo(done, _batch, 0, count);
                        Graphics.RenderMeshInstanced(in rp, v.Mesh, si, _batch, count);
                    }
                }
            }
        }

        /// <summary>
        /// At is the position in map coordinates used for range tests; M is the finished world
        /// matrix.
        /// </summary>
        private struct Placed { public int Kind; public Matrix4x4 M; public Vector2 At; }

        // ---- the models ----

        // Every kind starts on a placeholder built from primitives, then swaps to
        // the prefabs under "Props/<kind>" once they load, if any of them is usable.
        private void LoadModels()
        {
            for (int k = 0; k < KindCount; k++)
            {
                _parts[k] = new List<Variant>();
                _modelOf[k] = new List<int>();
            }
            // Placeholders are built only after this material load returns. Until then
            // _modelsReady stays false and chunks are registered empty.
            GameAssets.Load("Props/PropPlaceholder", (Material shipped) =>
            {
                // Unity reports a destroyed component as null, so late callbacks do nothing.
                if (this == null) return;
                _placeholderMaterial = shipped != null ? shipped : RuntimePlaceholderMaterial();
                for (int k = 0; k < KindCount; k++) { AddPlaceholder((PropKind)k); _modelCount[k] = 1; }
                _modelsReady = true;
                // Chunks rolled while not ready are empty, so a reroll fills them once
                // placeholders exist.
                _rerollPending = true;
                // The counter falls to zero when every kind's load has returned, and only then is
                // the summary logged.
                int left = KindCount, real = 0;
                for (int k = 0; k < KindCount; k++)
                {
                    var kind = (PropKind)k;
                    GameAssets.LoadAll<GameObject>("Props/" + kind, prefabs =>
                    {
                        if (this == null) return;
                        if (UseModels(kind, prefabs)) real++;
                        if (--left == 0)
                            Debug.Log($"[PropScatter] {real} of {KindCount} prop kinds have models; the rest are placeholders.");
                    });
                }
            });
        }

        // Swaps a kind to its models once all of them are in hand. If none has a
        // usable mesh the kind keeps its placeholder and counts as missing.
        private bool UseModels(PropKind kind, GameObject[] prefabs)
        {
            int k = (int)kind;
            // The current lists are set aside so the kind can return to them if no prefab is
            // usable.
            var placeholder = _parts[k]; var placeholderModels = _modelOf[k];
            _parts[k] = new List<Variant>();
            _modelOf[k] = new List<int>();
            // _all.Count marks where this kind's new parts begin, so a failure removes only those.
            int all = _all.Count, model = 0;
            foreach (var prefab in prefabs) if (AddPrefab(kind, prefab, model)) model++;
            if (model == 0)   // no usable renderer: the kind keeps its placeholder
            {
                _all.RemoveRange(all, _all.Count - all);
                _parts[k] = placeholder; _modelOf[k] = placeholderModels;
                return false;
            }
            foreach (var v in placeholder) _all.Remove(v);
            _modelCount[k] = model;
            // Model counts changed, so every chunk must be rolled again to pick models in the new
            // range.
            _rerollPending = true;
            return true;
        }

        private bool AddPrefab(PropKind kind, GameObject prefab, int model)
        {
            var filters = prefab.GetComponentsInChildren<MeshFilter>(true);
            if (filters.Length == 0) return false;

            // The bounds of all meshes, in the prefab root's space.
            var inverse = prefab.transform.worldToLocalMatrix;
            var bounds = default(Bounds); bool hasBounds = false;
            foreach (var mf in filters)
            {
                if (mf.sharedMesh == null) continue;
                var b = TransformBounds(inverse * mf.transform.localToWorldMatrix, mf.sharedMesh.bounds);
                if (!hasBounds) { bounds = b; hasBounds = true; } else bounds.Encapsulate(b);
            }
            // A zero height cannot be scaled to one, so such a prefab is skipped like one with no
            // meshes.
            if (!hasBounds || bounds.size.y <= 0f) return false;

            // Scaled to unit height: this is what makes two Trees the same height.
            var local = Matrix4x4.Scale(Vector3.one / bounds.size.y)
                      * Matrix4x4.Translate(new Vector3(-bounds.center.x, -bounds.min.y, -bounds.center.z));

            foreach (var mf in filters)
            {
                var mr = mf.GetComponent<MeshRenderer>();
                if (mf.sharedMesh == null || mr == null) continue;
                var mats = new Material[mf.sharedMesh.subMeshCount];
                for (int s = 0; s < mats.Length; s++)
                {
                    // Submesh s uses material s, or the last material when there are fewer. With
                    // no materials it uses the placeholder.
                    var src = mr.sharedMaterials.Length != 0
                            ? mr.sharedMaterials[Mathf.Min(s, mr.sharedMaterials.Length - 1)] : null;
                    mats[s] = src != null ? Instanced(src) : PlaceholderMaterial();
                }
                AddPart(kind, model, mf.sharedMesh, mats, local * inverse * mf.transform.localToWorldMatrix);
            }
            return true;
        }

        // Batching needs `enableInstancing` on the material; the assets may not
        // have it, and batching per draw instead would cost one call per prop.
        private Material Instanced(Material src)
        {
            // Materials that already allow instancing are used as they are.
            if (src.enableInstancing) return src;
            if (_instanced.TryGetValue(src, out var existing)) return existing;
            var copy = new Material(src) { enableInstancing = true };
            _instanced[src] = copy;
            return copy;
        }

        private void AddPart(PropKind kind, int model, Mesh mesh, Material[] mats, Matrix4x4 local)
        {
            var v = new Variant { Kind = kind, Mesh = mesh, Materials = mats, Local = local };
            _parts[(int)kind].Add(v);
            _modelOf[(int)kind].Add(model);
            _all.Add(v);
        }

        /// <summary>
        /// Transforms all eight corners and encloses them, giving an axis-aligned box that holds
        /// the rotated one. Starting at the centre is harmless, because the centre lies inside.
        /// </summary>
        private static Bounds TransformBounds(Matrix4x4 m, Bounds b)
        {
            var center = m.MultiplyPoint3x4(b.center);
            var ext = b.extents;
            var result = new Bounds(center, Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = b.center + Vector3.Scale(ext, new Vector3((i & 1) == 0 ? -1 : 1,
                                                                        (i & 2) == 0 ? -1 : 1,
                                                                        (i & 4) == 0 ? -1 : 1));
                result.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return result;
        }

        /// <summary>
        /// Created lazily when the shipped material is missing, then reused.
        /// </summary>
        private Material PlaceholderMaterial()
            => _placeholderMaterial != null ? _placeholderMaterial : (_placeholderMaterial = RuntimePlaceholderMaterial());

        /// <summary>
        /// Tries each shader in turn, and the resulting material has instancing turned on.
        /// </summary>
        private static Material RuntimePlaceholderMaterial() => new Material(
            Resources.Load<Shader>("Shaders/LitVertexColor") ?? Shader.Find("L2Clone/LitVertexColor") ?? Shader.Find("Sprites/Default"))
            { enableInstancing = true };

        // ---- placeholders ----

        private void AddPlaceholder(PropKind kind)
        {
            // Shapes are built in unit-height space, like fitted prefab models, so BaseSize scales
            // both alike.
            var wood = new Color(0.30f, 0.21f, 0.13f);
            var leaves = new Color(0.16f, 0.36f, 0.12f);
            var parts = new List<(Mesh mesh, Matrix4x4 m, Color c)>();
            switch (kind)
            {
                case PropKind.Tree:
                case PropKind.TwistedTree:
                    // Unity's cylinder primitive is 2 units tall around its centre, so y scale 0.2
                    // at height 0.2 makes a trunk from 0 to 0.4.
                    parts.Add((Cylinder, TRS(0, 0.2f, 0, .08f, .2f, .08f), wood));
                    // The sphere primitive has diameter 1, so the crown spans heights 0.3 to 1.0.
                    parts.Add((Sphere, TRS(0, 0.65f, 0, .62f, .7f, .62f), leaves));
                    break;
                case PropKind.Pine:
                    parts.Add((Cylinder, TRS(0, 0.12f, 0, .06f, .12f, .06f), wood));
                    // The cone mesh runs from 0 to 1 in height, so this one spans 0.15 to 1.0.
                    parts.Add((Cone, TRS(0, 0.15f, 0, .42f, .85f, .42f), new Color(0.10f, 0.26f, 0.16f)));
                    break;
                case PropKind.DeadTree:
                    var dead = new Color(0.27f, 0.24f, 0.21f);
                    parts.Add((Cylinder, TRS(0, 0.45f, 0, .06f, .45f, .06f), dead));
                    parts.Add((Cylinder, Matrix4x4.TRS(new Vector3(0.12f, 0.65f, 0), Quaternion.Euler(0, 0, -40),
                                                       new Vector3(.035f, .18f, .035f)), dead));
                    parts.Add((Cylinder, Matrix4x4.TRS(new Vector3(-0.1f, 0.55f, 0.04f), Quaternion.Euler(20, 0, 45),
                                                       new Vector3(.03f, .15f, .03f)), dead));
                    break;
                case PropKind.Bush:
                    parts.Add((Sphere, TRS(0, 0.45f, 0, 1.2f, .9f, 1.1f), new Color(0.19f, 0.31f, 0.13f)));
                    break;
                case PropKind.Rock:
                    parts.Add((Sphere, Matrix4x4.TRS(new Vector3(0, 0.45f, 0), Quaternion.Euler(8, 30, 12),
                                                     new Vector3(1.4f, .9f, 1.1f)), new Color(0.42f, 0.41f, .39f)));
                    break;
                default: // blades and flowers: stubby cone bundles
                    var c = kind == PropKind.Flower ? new Color(.78f, .42f, .55f)
                          : kind == PropKind.DryGrass ? new Color(.48f, .42f, .25f)
                          : new Color(.27f, .45f, .17f);
                    // One upright centre blade of height 1 and four shorter blades 72 degrees
                    // apart at radius 0.22, each tilted 12 degrees.
                    for (int i = 0; i < 5; i++)
                    {
                        float a = i * 72 * Mathf.Deg2Rad, r = i == 0 ? 0f : 0.22f;
                        parts.Add((Cone, Matrix4x4.TRS(new Vector3(Mathf.Cos(a) * r, 0f, Mathf.Sin(a) * r),
                            Quaternion.Euler(i == 0 ? 0 : 12, i * 72, 0), new Vector3(.09f, i == 0 ? 1f : .8f, .09f)), c));
                    }
                    break;
            }
            var combined = new CombineInstance[parts.Count];
            for (int i = 0; i < parts.Count; i++)
                combined[i] = new CombineInstance { mesh = Coloured(parts[i].mesh, parts[i].c), transform = parts[i].m };
            var merged = new Mesh { name = "Placeholder " + kind };
            // Merging submeshes leaves one submesh, so the single placeholder material covers the
            // whole shape.
            merged.CombineMeshes(combined, mergeSubMeshes: true, useMatrices: true);
            // The coloured copies served only the merge.
            foreach (var part in combined) Destroy(part.mesh);
            merged.RecalculateBounds();
            // Placeholders are model 0 with an identity fit, so every kind's model count is 1
            // until prefabs load.
            AddPart(kind, 0, merged, new[] { PlaceholderMaterial() }, Matrix4x4.identity);
        }

        private static Matrix4x4 TRS(float x, float y, float z, float sx, float sy, float sz)
            => Matrix4x4.TRS(new Vector3(x, y, z), Quaternion.identity, new Vector3(sx, sy, sz));

        // A coloured copy: the placeholder material is lit, so colour has to live
        // in the mesh. Darkened toward the base so the parts read as one object.
        private Mesh Coloured(Mesh src, Color c)
        {
            // The copy keeps the shared primitive unchanged, since each part needs its own
            // colours.
            var m = UnityEngine.Object.Instantiate(src);
            var verts = m.vertices;
            var colors = new Color[verts.Length];
            var cc = _linear ? c.linear : c;
            for (int i = 0; i < colors.Length; i++)
            {
                // Shade uses the primitive's own height before placement: 0.75 at y = −0.5 and
                // below, up to 1.0 at y = 0.5 and above.
                float shade = 0.75f + 0.25f * Mathf.Clamp01(verts[i].y + 0.5f);
                colors[i] = cc * shade; colors[i].a = 1f;
            }
            m.colors = colors;
            return m;
        }

        /// <summary>
        /// Shared by all placeholders and created on first use.
        /// </summary>
        private static Mesh Sphere => _sphere != null ? _sphere : _sphere = PrimitiveMesh(PrimitiveType.Sphere);
        private static Mesh Cylinder => _cylinder != null ? _cylinder : _cylinder = PrimitiveMesh(PrimitiveType.Cylinder);
        private static Mesh PrimitiveMesh(PrimitiveType type)
        {
            // A temporary primitive lends its mesh; the object is then destroyed and only the mesh
            // is kept.
            var go = GameObject.CreatePrimitive(type);
            var m = go.GetComponent<MeshFilter>().sharedMesh;
            Destroy(go);
            return m;
        }

        private static Mesh Cone
        {
            get
            {
                if (_cone != null) return _cone;
                const int n = 8;
                var verts = new Vector3[n + 2];
                var tris = new int[n * 6];
                // Eight base points on a unit circle at height zero. Index n is the apex at height
                // 1 and index n + 1 is the base centre.
                for (int i = 0; i < n; i++)
                {
                    float a = i * Mathf.PI * 2f / n;
                    verts[i] = new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a));
                }
                verts[n] = new Vector3(0f, 1f, 0f); verts[n + 1] = Vector3.zero;
                for (int i = 0; i < n; i++)
                {
                    int j = (i + 1) % n;
                    // Each step adds a side triangle to the apex and a base triangle to the
                    // centre, six indices per step.
                    tris[i * 6] = i; tris[i * 6 + 1] = n; tris[i * 6 + 2] = j;
                    tris[i * 6 + 3] = j; tris[i * 6 + 4] = n + 1; tris[i * 6 + 5] = i;
                }
                _cone = new Mesh { name = "Cone", vertices = verts, triangles = tris };
                _cone.RecalculateNormals();
                _cone.RecalculateBounds();
                return _cone;
            }
        }
    }
}
