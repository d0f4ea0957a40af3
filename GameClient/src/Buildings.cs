/*
 * Plans every town building and field hut once, from static world data, and then manages them in
 * the scene. Plan turns each TownLayout lot into a Placed record through FitLot, which turns it
 * with DoorTarget and sizes it from Footprint, then appends the huts that HutPlaces finds field by
 * field. Every choice draws on the fixed Rand hash, so the same data always gives the same towns.
 * Awake loads each model once and places its group in a load callback. Update then sets shadow
 * casting from DayNight.ShadowQuality and switches objects on or off by flat distance to
 * CameraRig.Focus and by the PropScatter level; sentinel values force the first pass and a pass
 * after each load.
 */
using System.Collections.Generic;
using System.Globalization;
using Game.Shared;
using UnityEngine;
using UnityEngine.Rendering;

namespace Game.Client
{
    /// <summary>
    /// Towns and wild fields, built as <see cref="Game.Shared.TownLayout"/>
    /// planned them: each lot turned toward the road it fronts, every building
    /// bedded into its own lot by a single scale. Nothing is placed by hand.
    ///
    /// <para>A billboard prop is a flat image; a building is the thing you walk
    /// up to, so the scale detail is paid for here. Instances that cannot be
    /// seen are set inactive outright — past the draw range, or, for huts, when
    /// the scenery detail setting is Off — and the check runs only once the
    /// camera has moved, rather than every frame, since a few hundred renderers
    /// the camera has moved away from are still several hundred draw calls
    /// being turned away.</para>
    /// </summary>
    public class Buildings : MonoBehaviour
    {
        /// <summary>
        /// One planned instance, immutable once built: the model, its Unity-space position, its Y
        /// turn, and a per-axis local scale; Hut marks the entries the scenery setting can hide.
        /// </summary>
        public readonly struct Placed
        {
            public readonly string Model;
            public readonly Vector3 Position;
            public readonly Quaternion Rotation;
            /// <summary>
            /// For lots, x scales along the chosen span, z across it, and y takes the tighter fit,
            /// so a building's height follows the smaller of its two fits.
            /// </summary>
            public readonly Vector3 Scale;
            public readonly bool Hut;

            public Placed(string model, Vector3 position,
                Quaternion rotation, Vector3 scale, bool hut)
            {
                Model = model;
                Position = position;
                Rotation = rotation;
                Scale = scale;
                Hut = hut;
            }
        }

        /// <summary>
        /// What a lot of each kind looks like. The first that fits its lot is
        /// used, and the choice between two that fit is made per lot so the same
        /// street is not one building repeated.
        /// </summary>
        private static readonly Dictionary<LotKind, string[]> ByKind =
            new Dictionary<LotKind, string[]>
            {
                [LotKind.House] = new[] {
                    "Cottage_4x4", "Townhouse_4x4", "Stonehouse_4x6",
                    "Longhouse_4x8" },
                [LotKind.Shop] = new[] { "Shop_6x6", "Townhouse_4x4", "Stonehouse_4x6" },
                [LotKind.Temple] = new[] { "Chapel_4x8" },
                [LotKind.Hall] = new[] { "Hall_6x10", "Shop_6x6" },
                [LotKind.Guild] = new[] { "Guild_8x8", "Shop_6x6" },
                [LotKind.Pavilion] = new[] { "Pavilion_4x4" },
                [LotKind.OpenYard] = new[] { "Yard_4x4" }
            };

        public const string HutModel = "Hut_4x4";

        /// <summary>
        /// Inside the lot, not against its edge — a wall flush with the dirt
        /// would be flush with the fence and the road beyond it.
        /// </summary>
        private const float Inset = 30;

        /// <summary>
        /// A lot called 8 wide does not have to be 8 of building. Capped so a
        /// long narrow plot does not get one stretched to nothing.
        /// </summary>
        private const float MaxStretch = 1.3f;

        /// <summary>Every model is a little bigger than its grid promises.</summary>
        private const float HutScale = 0.8f;

        /// <summary>How far the camera must move before the range check runs again.</summary>
        private const float RecullStep = 1f;

        private static List<Placed> _all;

        /// <summary>
        /// The first read runs Plan; the list is never cleared, so every later read returns the
        /// same one.
        /// </summary>
        public static IReadOnlyList<Placed> All =>
            _all ?? (_all = Plan());

        private static List<Vector2> _huts;

        /// <summary>
        /// The usable huts, as <see cref="RegionMap.Fields"/> lists them:
        /// sheltered enough for one to stand, settled enough to live in, and
        /// not on top of anything else.
        /// </summary>
        public static IReadOnlyList<Vector2> HutSpots
        {
            // Cached apart from _all, so HutPlaces runs once for this list and again inside Plan;
            // both runs agree because every choice in HutPlaces comes from Rand and the world data
            // it reads.
            get
            {
                if (_huts != null) return _huts;

                _huts = new List<Vector2>();
                foreach (var (x, y) in HutPlaces()) _huts.Add(new Vector2(x, y));
                return _huts;
            }
        }

        /// <summary>
        /// Lots come first, in plan and lot order, then huts; a lot whose kind is missing from
        /// ByKind, or that is too small once inset, yields null and is left out.
        /// </summary>
        private static List<Placed> Plan()
        {
            var all = new List<Placed>();

            foreach (TownPlan plan in TownLayout.Plans)
            foreach (TownLot lot in plan.Lots)
            {
                Placed? one = FitLot(plan, lot);
                if (one.HasValue) all.Add(one.Value);
            }

            // Salt 31 on the rounded position fixes each hut's turn; the scale is the uniform
            // HutScale, with no lot fitting.
            foreach (var (x, y) in HutPlaces())
            {
                // A hash, not Random, so the wall tells the same way every boot.
                float yaw = Rand(Mathf.RoundToInt(x), Mathf.RoundToInt(y), 31) * 360f;

                all.Add(new Placed(HutModel, WorldMapper.ToUnity(x, y),
                    Quaternion.Euler(0, yaw, 0), Vector3.one * HutScale, hut: true));
            }

            return all;
        }

        /// <summary>
        /// The grid size a model's name gives, as in "Shop_6x6": width, then
        /// depth. 4 by 4 wherever the name does not say.
        /// </summary>
        public static Vector2 Footprint(string model)
        {
            // The width is the text between the last '_' and the last 'x', and the depth is what
            // follows: for "Hall_6x10", under is 4 and by is 6, so the pieces "6" and "10" give
            // (6, 10).
            int under = model.LastIndexOf('_');
            int by = model.LastIndexOf('x');
            if (under < 0 || by < under) return new Vector2(4, 4);

            // A failed parse or an empty piece, as in "A_x4", leaves 0, which the return turns
            // into 4 on that axis alone.
            float.TryParse(model.Substring(under + 1, by - under - 1),
                NumberStyles.Float, CultureInfo.InvariantCulture, out float w);
            float.TryParse(model.Substring(by + 1),
                NumberStyles.Float, CultureInfo.InvariantCulture, out float h);

            return new Vector2(w > 0 ? w : 4, h > 0 ? h : 4);
        }

        // ---- One lot -----------------------------------------------------

        /// <summary>
        /// Picks the building and builds the transform that puts it on the lot.
        /// The yaw is whatever turn faces the road; the model's own length is a
        /// matter of the scale, not of where the corners fall.
        /// </summary>
        private static Placed? FitLot(TownPlan plan, TownLot lot)
        {
            if (!ByKind.TryGetValue(lot.Kind, out string[] kindModels)) return null;

            float a = lot.AngleDeg * Mathf.Deg2Rad;
            var fwd = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
            var side = new Vector2(-Mathf.Sin(a), Mathf.Cos(a));

            var centre = new Vector2(lot.Centre.X, lot.Centre.Y);

            // Toward the road its lot fronts onto. Along the street is not an
            // answer — the nearest thing there may be the next building — so a
            // lot with no road on one of its sides faces the one it has.
            Vector2 toward =
                DoorTarget(plan, lot, centre, fwd, side) - centre;
            float dz = Vector2.Dot(toward, fwd);
            float dx = Vector2.Dot(toward, side);
            // At a ratio of 1.8 or more, one component is dropped: a lot 1000 by 500 decides its
            // turn on dz alone. Lots between the two ratios keep both components.
            if (lot.W >= 1.8f * lot.H) dx = 0; // wider than deep: faces a side
            else if (lot.H >= 1.8f * lot.W) dz = 0; // deeper than wide: faces up/down

            float yaw;
            bool alongX; // the door end is one of the lot's two long sides
            // The larger component wins, and ties go to the else branch; a target at the exact
            // centre leaves both at 0 and gives yaw 0. Yaw 90 or 270 sets alongX, which runs the
            // building's length along lot.H.
            if (Mathf.Abs(dz) > Mathf.Abs(dx))
            {
                yaw = dz > 0 ? 90 : 270;
                alongX = true;
            }
            else
            {
                yaw = dx > 0 ? 180 : 0;
                alongX = false;
            }

            // Each extent loses an Inset at both ends and is scaled by 0.01: a 1000 by 700 lot
            // with alongX false gives a span of 9.4 and an across of 6.4. A side of 60 or less
            // leaves nothing, and the lot is skipped.
            float span = (alongX ? lot.H : lot.W) - Inset * 2f;
            float across = (alongX ? lot.W : lot.H) - Inset * 2f;
            span *= WorldMapper.Scale;
            across *= WorldMapper.Scale;
            if (span <= 0 || across <= 0) return null;

            // The building is fitted into its own footprint and stretched toward
            // each end of the lot besides. Its scale is one number, so the model
            // is made along whichever is the tighter box to its own length and
            // width — a floor plan longer than the model's is half empty space —
            // and then stretched along the front only, up to a limit. That keeps
            // an eight-unit Hall down a town row an eight-unit building instead
            // of a 120-unit box while the corner lots show none of it.
            float best = 0;
            // For that House lot, Cottage_4x4 gives alongBy 2.35, acrossBy 1.6, fit 1.6, and along
            // min(2.35, 2.08) = 2.08. Townhouse_4x4 matches it, Stonehouse_4x6 fits 1.067, and
            // Longhouse_4x8 fits 0.8, so best is 1.6.
            var sized = new (string model, float along, float across, float fit)[kindModels.Length];
            for (int i = 0; i < kindModels.Length; i++)
            {
                string model = kindModels[i];
                Vector2 foot = Footprint(model);
                float alongBy = span / foot.x;
                float acrossBy = across / foot.y;
                float fit = Mathf.Min(alongBy, acrossBy);
                sized[i] = (model,
                    Mathf.Min(alongBy, fit * MaxStretch),
                    Mathf.Min(acrossBy, fit * MaxStretch),
                    fit);
                best = Mathf.Max(best, fit);
            }

            // A candidate must fit within 85 percent of the best: with best 1.6 the bar is 1.36,
            // so only the two 4x4 models count and keep is 2. The best model always passes, so
            // keep is at least 1 for any non-empty array.
            int keep = 0;
            foreach (var (_, _, _, fit) in sized)
                if (fit >= best * 0.85f) keep++;

            // Rand stays below 1, so the truncated product already lies in 0..keep-1. Salt 17 on
            // the rounded centre fixes the choice per lot, so pick 1 lands on the second candidate
            // in array order.
            int pick = Mathf.Min(keep - 1,
                (int) (Rand(Mathf.RoundToInt(lot.Centre.X),
                       Mathf.RoundToInt(lot.Centre.Y), 17) * keep));
            foreach (var (model, along, acrossScale, fit) in sized)
            {
                if (fit < best * 0.85f) continue;
                if (pick-- > 0) continue;

                return new Placed(model,
                    WorldMapper.ToUnity(centre.x, centre.y),
                    Quaternion.Euler(0, lot.AngleDeg + yaw, 0),
                    new Vector3(along, fit, acrossScale),
                    hut: false);
            }

            return null;
        }

        /// <summary>
        /// Where the lot's building should look. A character is there to approach,
        /// so facing back toward it is the same as facing the street the lot
        /// fronts on. With nobody close, the road nearest the lot's centre.
        /// </summary>
        private static Vector2 DoorTarget(TownPlan plan, TownLot lot, Vector2 centre,
            Vector2 ax, Vector2 ay)
        {
            // Only something standing on or near this lot counts as the thing
            // the building was planned around. A character two plots away is not
            // why this one faces that way — it is just the nearest thing to beat.
            float reach = Mathf.Max(lot.W, lot.H) * 0.5f + 400f;

            // A lot 1000 by 700 gives a reach of 900. The search skips anyone past the reach and
            // anyone inside the lot's own rectangle, measured along ax for W and ay for H. The
            // nearest of the rest by squared distance wins, and ties go to the first listed.
            float bestD = float.MaxValue;
            Vector2 best = default;
            foreach (NpcDef npc in WorldMap.Npcs)
            {
                var d = new Vector2(npc.X, npc.Y) - centre;
                if (d.magnitude > reach) continue;
                if (Mathf.Abs(Vector2.Dot(d, ax)) < lot.W * .5f
                    && Mathf.Abs(Vector2.Dot(d, ay)) < lot.H * .5f) continue;

                if (d.sqrMagnitude >= bestD) continue;
                bestD = d.sqrMagnitude;
                best = new Vector2(npc.X, npc.Y);
            }

            if (bestD < float.MaxValue) return best;

            // Measured from the lot's centre, so the building turns to face the
            // road its own lot fronts on and not the one running past the corner
            // two doors down — the mistake best to make visible is the biggest.
            bestD = float.MaxValue;
            // Each road segment is reduced to its point closest to the centre, and the nearest of
            // those points wins. With no roads at all, the target is one unit toward +y from the
            // centre.
            foreach (TownStrip road in plan.Roads)
            {
                var a = new Vector2(road.A.X, road.A.Y);
                var b = new Vector2(road.B.X, road.B.Y);
                Vector2 p = Closest(a, b, centre);
                float d = (p - centre).sqrMagnitude;
                if (d < bestD) { bestD = d; best = p; }
            }

            return bestD < float.MaxValue ? best : centre + Vector2.up;
        }

        /// <summary>
        /// Projects p onto the segment and clamps t to 0..1: for a=(0,0), b=(10,0) and p=(15,3), t
        /// is 1.5, clamped to 1, giving (10,0). A segment shorter than about 0.03 counts as the
        /// point a, which also avoids dividing by nearly zero.
        /// </summary>
        private static Vector2 Closest(Vector2 a, Vector2 b, Vector2 p)
        {
            Vector2 ab = b - a;
            float lengthSq = ab.sqrMagnitude;
            float t = lengthSq < .001f
                ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / lengthSq);
            return a + ab * t;
        }

        // ---- Huts --------------------------------------------------------

        /// <summary>
        /// How close a hut may stand to anything else. Each of these is far from
        /// land cover, which is what put one on a path — a house is not a prop
        /// that clamps to walkable ground, so nothing else will not notice it.
        /// </summary>
        private const float HutTownClear = 800;
        /// <summary>
        /// Town and camp clearances are added to each zone's radius, while HutClear measures the
        /// NPC and road clearances from the character or the path itself.
        /// </summary>
        private const float HutCampClear = 400;
        private const float HutRoadClear = 700;
        private const float HutNpcClear = 600;

        /// <summary>Two huts on one spot is three metres from a dull cluster.</summary>
        private const float HutApart = 3000f;

        /// <summary>Where huts go, before the scan picks their ground.</summary>
        private static IEnumerable<(float x, float y)> HutPlaces()
        {
            // The field list is TownNpcs', which left -1 for "on no field";
            // the scan's own grid is the one to match.
            int fi = 0;
            foreach (Game.Shared.Region field in Game.Shared.RegionMap.Fields)
            {
                // i counts every field from 1, skipped ones included, so each field's hash seed
                // follows its place in RegionMap.Fields. Fields with fewer than three outline
                // points or a negative lower bound get no huts.
                int i = ++fi;
                if (field.Outline.Length < 3
                    || field.MinX < 0 || field.MinY < 0) continue;

                // Usually none, sometimes one, rarely a pair beside their own hut.
                float roll = Rand(i, 0, 41);
                // With Rand spread evenly over 0..1, about 40 percent of fields get no hut, 45
                // percent get one and 15 percent get two.
                int want = roll < .4f ? 0 : roll < .85f ? 1 : 2;

                var chosen = new List<Vector2>();
                for (int h = 0; h < want; h++)
                {
                    // A hut wants shelter, not just dirt: ground under the land
                    // cover and terrain noise, nothing else on it but grass.
                    const float shelter = .58f;
                    // A sample needs shelter above 0.58 and above the best accepted so far. The
                    // hut therefore lands on the most sheltered of the 40 samples that also pass
                    // Contains, HutClear and the biome test; a rejected sample never raises the
                    // bar.
                    float bestShelter = shelter;
                    Vector2? at = null;

                    for (int tries = 0; tries < 40; tries++)
                    {
                        // The term tries + 100 * h gives each hut its own 40 seeds, and salts 42
                        // and 43 keep x apart from y; bounding-box points outside the outline are
                        // dropped next.
                        float x = Mathf.Lerp(field.MinX, field.MaxX, Rand(i, tries + 100 * h, 42));
                        float y = Mathf.Lerp(field.MinY, field.MaxY, Rand(i, tries + 100 * h, 43));
                        if (!field.Contains(x, y)) continue;

                        float s = BiomeGround.Noise(x / 1500f + 3.7f, y / 1500f + 9.1f);
                        if (s <= bestShelter) continue;
                        if (!HutClear(x, y, chosen)) continue;

                        GroundBiome biome = BiomeGround.PickBiome(x, y, .5f);
                        if (biome == GroundBiome.Water || biome == GroundBiome.Road) continue;

                        bestShelter = s;
                        at = new Vector2(x, y);
                    }

                    // If no sample qualifies, the field stops, so a second hut is never placed
                    // without a first. Each spot joins chosen so the next hut here keeps HutApart
                    // from it; huts in different fields are never compared.
                    if (at == null) break;
                    chosen.Add(at.Value);
                    yield return (at.Value.x, at.Value.y);
                }
            }
        }

        /// <summary>
        /// Every test compares squared distances and rejects on the first failure: a town of radius
        /// 1000 needs the hut at least 1800 from its centre, and exactly 1800 passes.
        /// </summary>
        private static bool HutClear(float x, float y, List<Vector2> chosen)
        {
            foreach (Vector2 c in chosen)
                if ((c - new Vector2(x, y)).sqrMagnitude < HutApart * HutApart) return false;

            foreach (SafeZone t in Towns.All)
                if (Sq(t.X - x, t.Y - y) < Sq(t.Radius + HutTownClear)) return false;

            // A camp is its own place now: a dwelling does not stand in a
            // monsters' camp any more than in a town.
            foreach (SpawnZone z in WorldMap.SpawnZones)
                if (Sq(z.X - x, z.Y - y) < Sq(z.Radius + HutCampClear)) return false;

            foreach (NpcDef n in WorldMap.Npcs)
                if (Sq(n.X - x, n.Y - y) < Sq(HutNpcClear)) return false;

            foreach (RoadPath road in WorldMap.Roads)
                if (road.DistanceTo(x, y) < HutRoadClear) return false;

            return true;
        }

        private static float Sq(float d) => d * d;
        private static float Sq(float dx, float dy) => dx * dx + dy * dy;

        /// <summary>
        /// A fixed hash in 0..1, so the village builds the same way every boot.
        /// </summary>
        private static float Rand(int x, int y, int salt)
        {
            // The int products wrap under C#'s default unchecked arithmetic, and the
            // shift-and-multiply rounds then mix the bits, so the same three inputs always give
            // the same value.
            uint h = (uint) (x * 73856093 ^ y * 19349663 ^ salt * 83492791);
            h = (h ^ (h >> 15)) * 0x85EBCA77u;
            h = (h ^ (h >> 13)) * 0xC2B2AE3Du;
            h = h ^ (h >> 16);

            // The 24 kept bits fit a float's mantissa exactly, so results run from 0 up to just
            // below 1 and never round up to 1.
            return (h & 0xFFFFFF) / (float) 0x1000000;
        }

        /// <summary>
        /// Anything like this is billboarded sprites pretending to be bulk.
        /// Huts are scattered between towns, so by themselves they would put a
        /// few hundred sprites on every frame — the same cost that would have made
        /// each one its own object. Way along is actually lost with them:
        /// most of the road is the wood between towns.
        /// </summary>
        private static float DrawRange => DayNight.WorldDrawDistance * WorldMapper.Scale;

        /// <summary>
        /// Grouping by model means one load per prefab rather than one per placement; reading All
        /// here runs Plan if nothing has run it yet.
        /// </summary>
        private void Awake()
        {
            var byModel = new Dictionary<string, List<Placed>>();
            foreach (Placed p in All)
            {
                if (!byModel.TryGetValue(p.Model, out List<Placed> list))
                    byModel[p.Model] = list = new List<Placed>();

                list.Add(p);
            }

            int left = byModel.Count;
            int missing = 0;
            foreach (KeyValuePair<string, List<Placed>> group in byModel)
            {
                List<Placed> lots = group.Value;
                // The Unity null check on this drops callbacks that arrive after the component is
                // destroyed. lots belongs to this iteration, so each callback places only its own
                // group.
                GameAssets.Load<GameObject>("Buildings/" + group.Key, prefab =>
                {
                    if (this == null) return;

                    if (prefab == null) missing += lots.Count;
                    else foreach (Placed p in lots) Place(prefab, p);

                    // Resetting both sentinels makes the next Update reapply the shadow mode to
                    // the renderers just added and rerun the range check without waiting for the
                    // camera to move.
                    _shadows = (DayNight.Shadows) (-1);
                    _drawnRange = -1;
                    if (--left == 0)
                        Debug.Log($"[Buildings] {All.Count - missing} placed "
                            + $"({_hutObjects.Count} huts)"
                            + (missing > 0 ? $", {missing} with no model" : "") + '.');
                });
            }
        }

        // Heavily shared — a town repeats a handful of models thirty times over —
        // so what is worth remembering is not the GameObject, which Instantiate
        // copies for free, but every mesh renderer under it, so the shadow setting
        // can be decided in one place rather than per object.
        private readonly List<MeshRenderer> _renderers = new List<MeshRenderer>();

        /// <summary>
        /// Huts are the scenery layer's problem, and the vast part of that layer.
        /// </summary>
        private readonly List<GameObject> _hutObjects = new List<GameObject>();

        /// <summary>
        /// Everything the range check is toggling, with where it stands — the
        /// town and its fence are fixed, so half the settlement's objects can be
        /// judged from a work-out rather than their Transform every frame.
        /// </summary>
        private readonly List<(GameObject go, Vector3 at, bool hut)> _objects =
            new List<(GameObject go, Vector3 at, bool hut)>();

        /// <summary>
        /// Instantiate puts the object at the world position and rotation under this object; the
        /// scale is then set as local scale, and the renderers, hut flag and planned position are
        /// kept for Update.
        /// </summary>
        private void Place(GameObject prefab, Placed p)
        {
            GameObject o = Instantiate(prefab, p.Position, p.Rotation, transform);
            o.transform.localScale = p.Scale;

            foreach (MeshRenderer r in o.GetComponentsInChildren<MeshRenderer>())
                _renderers.Add(r);

            if (p.Hut) _hutObjects.Add(o);

            _objects.Add((o, p.Position, p.Hut));
        }

        /// <summary>Unset, so the first pass applies the starting setting.</summary>
        private DayNight.Shadows _shadows = (DayNight.Shadows) (-1);

        /// <summary>Unset, so the first pass closes in.</summary>
        private PropScatter.Level _scenery = (PropScatter.Level) (-1);

        private void Update()
        {
            // Runs only when the quality changes or after a load resets the sentinel. Only
            // Shadows.All turns casting on, and renderers destroyed since placement are skipped.
            if (_shadows != DayNight.ShadowQuality)
            {
                _shadows = DayNight.ShadowQuality;

                // Towns cast shadows like the terrain — a few instances, widely
                // visible, the whole point of DayNight.Shadows.All.
                ShadowCastingMode mode =
                    _shadows == DayNight.Shadows.All
                        ? ShadowCastingMode.On
                        : ShadowCastingMode.Off;

                foreach (MeshRenderer r in _renderers)
                    if (r != null) r.shadowCastingMode = mode;
            }

            // The scenery setting is not the range's problem — it decides whether
            // the village stays and distance whether a settlement does. The two
            // check separately, and only against what each actually changes.
            bool settingChanged = _scenery != PropScatter.Quality
                || _drawnRange != DrawRange;
            // Both values are stored before the focus test, so a change seen while there is no
            // focus is acted on in that frame only.
            _drawnRange = DrawRange;
            _scenery = PropScatter.Quality;

            // Without a focus, only hut visibility follows the scenery setting. _culledAt keeps
            // its last value, so a later focus runs the full check only if it lies at least
            // RecullStep from the last checked point, which the starting value always ensures.
            if (!CameraRig.Focus.HasValue)
            {
                // Nothing measures from, so the settlements keep their state —
                // and only the huts need a setting still to take hold, which
                // stops being the case the moment it does.
                if (settingChanged)
                    foreach (GameObject h in _hutObjects)
                        if (h != null) h.SetActive(_scenery != PropScatter.Level.Off);
                return;
            }
            Vector3 focus = CameraRig.Focus.Value;

            // Only how far the camera has actually moved counts: while it is
            // still, no town has crossed the boundary. Without this the whole
            // village is checked — and re-toggled — out of sequence every frame.
            focus.y = 0;
            // Height is dropped first, so moving only up or down never triggers a check. With
            // RecullStep at 1, comparing the squared distance is the same as requiring one unit of
            // movement.
            if (!settingChanged && (focus - _culledAt).sqrMagnitude < RecullStep) return;

            _culledAt = focus;

            // Distances are squared and on x and z only: with DrawRange 50, a building 30 across
            // and 40 along from the focus sits at exactly 50 and stays shown.
            float range = DrawRange * DrawRange;
            foreach ((GameObject go, Vector3 at, bool hut) in _objects)
            {
                if (go == null) continue;

                float dx = at.x - focus.x, dz = at.z - focus.z;
                bool shown = dx * dx + dz * dz <= range
                    && (!hut || _scenery != PropScatter.Level.Off);

                // SetActive is called only on a real change, so a recheck that moves nothing
                // toggles nothing.
                if (go.activeSelf != shown) go.SetActive(shown);
            }
        }

        /// <summary>Where the range check last ran — the whole settlement
        /// drifting past the boundary is when it is needed.</summary>
        private Vector3 _culledAt = new Vector3(float.MaxValue, 0f, 0f);

        /// <summary>
        /// The range the check last acted on. <see cref="CameraRig.Distance"/>
        /// quantises into four steps per touch of the zoom key, so a change of
        /// horizon on its own is a handful of times a session — not the value
        /// re-read . Unset so the first pass always draws.
        /// </summary>
        private float _drawnRange = -1f;
    }
}
