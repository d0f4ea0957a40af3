/*
 * Builds a 512 by 512 picture of the 48000 by 48000 world a little at a time, overlays roads and
 * town layouts, and supplies generated marker sprites. The lazily created Texture and its _pixels
 * buffer are shared state. Step is called repeatedly with a time budget; it fills rows from the
 * biome colour at each texel centre and uploads the buffer from time to time. After the last row
 * it runs PaintDetail once, and its shape helpers blend colours into the same buffer by per-texel
 * coverage. Uv and InOverworld turn world positions into places on the result.
 */
using System.Diagnostics;
using Game.Shared;
using UnityEngine;

namespace Game.Client
{
    public static class MapTexture
    {
        public const int Size = 512;

        static Texture2D _texture;
        static Color32[] _pixels;
        /// <summary>
        /// _nextRow counts the terrain rows filled, from 0 up to Size. _detailed is set once the
        /// overlay has been painted, and _dirtySinceApply marks buffer changes not yet uploaded.
        /// </summary>
        static int _nextRow;
        static bool _dirtySinceApply;
        static bool _detailed;

        public static float WorldW      { get { return 48000f; } }
        public static float WorldH      { get { return 48000f; } }
        // Done when both halves are: the terrain scan has reached the last row
        // and the roads and towns have been painted over it.
        public static bool  Ready       { get { return _texture != null && _nextRow >= Size && _detailed; } }
        public static Texture2D Texture {
            get {
                if (_texture == null)
                {
                    // Mipmaps are off, so Apply uploads only the single level.
                    _texture = new Texture2D(Size, Size, TextureFormat.RGBA32, false) { name = "WorldMap" };
                    _texture.wrapMode = TextureWrapMode.Clamp;
                    // Smooth up close, so the arrow slides across the ground between
                    // texels instead of hopping from one square of it to the next.
                    _texture.filterMode = FilterMode.Bilinear;
                    _pixels = new Color32[Size * Size];
                    // Every texel starts dark grey, so unscanned rows look blank until Step
                    // reaches them.
                    var blank = (Color32)new Color(0.09f, 0.09f, 0.1f);
                    for (int i = 0; i < _pixels.Length; i++) _pixels[i] = blank;
                    _texture.SetPixels32(_pixels);
                    _texture.Apply(false);
                }
                return _texture;
            }
        }

        // Road surface, town plots, and the plaza — drawn over the base terrain,
        // so a player unfolding the map can still see where the road runs.
        static readonly Color MapRoad   = new Color(0.62f, 0.54f, 0.40f);
        static readonly Color MapPlaza  = new Color(0.70f, 0.63f, 0.48f);
        static readonly Color MapLot    = new Color(0.28f, 0.27f, 0.27f);

        public static void Step(float budgetMs = 3f)
        {
            if (Ready) return;
            var tex = Texture;
            var clock = Stopwatch.StartNew();
            // Each texel covers 48000 / 512 = 93.75 world units on both axes.
            float texel = WorldW / Size;
            float rowStep = WorldH / Size;
            // The budget is checked only between rows. One call therefore always finishes at least
            // one full row of 512 samples, and it can run over the budget by up to one row's cost.
            while (_nextRow < Size && clock.Elapsed.TotalMilliseconds < budgetMs)
            {
                int row = _nextRow++;
                // Row 0 samples the northern edge: z = 48000 - 0.5 * 93.75 = 47953.125, and z
                // falls by 93.75 per row. SetPixels32 stores row 0 at the bottom of the texture,
                // so north lands at v = 0, which is what Uv gives for y near WorldH.
                float z = WorldH - (row + 0.5f) * rowStep;
                for (int x = 0; x < Size; x++)
                    _pixels[row * Size + x] = (Color32)BiomeGround.ColourAt((x + 0.5f) * texel, z);
                _dirtySinceApply = true;
            }
            // Runs in the same call that finishes the last row, so the upload below includes both
            // the final rows and the overlay.
            if (_nextRow >= Size && !_detailed)
            {
                PaintDetail();
                _detailed = true;
                _dirtySinceApply = true;
            }
            // Upload a few times on the way down, and once more on the final row
            // and after the detail pass has landed.
            if (_dirtySinceApply && (_nextRow % 8 == 0 || _nextRow >= Size))
            {
                // A call whose budget runs out on a row count that is not a multiple of 8 leaves
                // its rows pending until a later call stops on one.
                tex.SetPixels32(_pixels);
                tex.Apply(false);
                _dirtySinceApply = false;
            }
        }

        // Drawn after the whole scan rather than woven into it: the biome pass is
        // spread over a few hundred frames, and anything roads were laid over is
        // repainted when that pass reaches its rows.
        static void PaintDetail()
        {
            // Each road is a polyline, and every consecutive pair of points becomes a
            // 300-unit-wide strip. The rounded capsule ends overlap at the shared points.
            foreach (var road in WorldMap.Roads)
                for (int i = 0; i < road.Points.Length - 1; i++)
                    Strip(road.Points[i].X, road.Points[i].Y, road.Points[i + 1].X, road.Points[i + 1].Y, 300f, MapRoad);

            // Avenues first, lots over them. Paths — bridge decks — are skipped.
            foreach (var plan in TownLayout.Plans)
            {
                foreach (var r in plan.Roads)
                    if (!r.Path) Strip(r.A.X, r.A.Y, r.B.X, r.B.Y, r.Width, MapRoad);
                // Order sets the layering, because each shape blends into what is already there:
                // the plaza covers avenues, and the lots cover both.
                Disc(plan.Centre.X, plan.Centre.Y, plan.PlazaRadius, MapPlaza);
                foreach (var l in plan.Lots)
                    Box(l.Centre.X, l.Centre.Y, l.W, l.H, l.AngleDeg, MapLot);
            }
        }

        // ── Painting, one texel at a time ───────────────────────────
        // Coverage is the blend towards the colour: 0 outside a shape, 1 inside,
        // and a soft step across its edge.

        static float Texel { get { return WorldW / Size; } }

        // A capsule: the strip from (ax,ay) to (bx,by) by half its width either way,
        // so consecutive segments meet without any join logic.
        static void Strip(float ax, float ay, float bx, float by, float width, Color col)
        {
            // The half-width is never less than 0.75 texel (about 70 units), so a narrow road
            // still shows; a 300-unit road has a half-width of 150.
            float half = Mathf.Max(width / 2f, Texel * 0.75f);
            float dx = bx - ax, dy = by - ay;
            // The floor of 1 stops a zero-length segment from dividing by zero; such a segment
            // then paints a disc around its point.
            float len2 = Mathf.Max(dx * dx + dy * dy, 1f);
            Paint(Mathf.Min(ax, bx) - half, Mathf.Min(ay, by) - half,
                  Mathf.Max(ax, bx) + half, Mathf.Max(ay, by) + half,
                  (x, y) => {
                      // t is the texel centre's projection onto the segment, clamped to its ends,
                      // so the distance below is to the nearest point of the segment. The clamp is
                      // what rounds the ends.
                      float t = Mathf.Clamp01(((x - ax) * dx + (y - ay) * dy) / len2);
                      float ex = x - (ax + t * dx), ey = y - (ay + t * dy);
                      return Edge(half - Mathf.Sqrt(ex * ex + ey * ey));
                  }, col);
        }

        static void Disc(float cx, float cy, float r, Color col)
        {
            Paint(cx - r, cy - r, cx + r, cy + r,
                  (x, y) => Edge(r - Mathf.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy))), col);
        }

        static void Box(float cx, float cy, float w, float h, float angleDeg, Color col)
        {
            float a = angleDeg * Mathf.Deg2Rad;
            float cs = Mathf.Cos(a), sn = Mathf.Sin(a);
            // The minimum half-size of 0.6 texel keeps even a tiny lot at least about one texel
            // across.
            float hw = Mathf.Max(w / 2f, Texel * 0.6f), hh = Mathf.Max(h / 2f, Texel * 0.6f);
            // hw + hh bounds the rotated rectangle at any angle. The scan box may be larger than
            // needed, but it never clips a corner.
            float reach = hw + hh;
            Paint(cx - reach, cy - reach, cx + reach, cy + reach, (x, y) => {
                float dx = x - cx, dz = y - cy;
                // Rotates the offset into the lot's own axes. The product of the two edge terms is
                // 1 well inside the lot and fades across both pairs of sides.
                float u = dx * cs + dz * sn, v = -dx * sn + dz * cs;
                return Edge(hw - Mathf.Abs(u)) * Edge(hh - Mathf.Abs(v));
            }, col);
        }

        /// <summary>
        /// Turns signed distance into coverage. A texel centre on the boundary gets 0.5, one half a
        /// texel (46.875 units) inside gets 1, and one half a texel outside gets 0.
        /// </summary>
        static float Edge(float inside) { return Mathf.Clamp01(inside / Texel + 0.5f); }

        static void Paint(float minX, float minZ, float maxX, float maxZ,
                          System.Func<float, float, float> cover, Color col)
        {
            float texel = Texel;
            // The world rectangle becomes texel columns and rows counted down from the north,
            // clamped to the map, so shapes that reach past the edges are clipped rather than
            // wrapped.
            int x0 = Mathf.Max(0, Mathf.FloorToInt(minX / texel));
            int x1 = Mathf.Min(Size - 1, Mathf.CeilToInt(maxX / texel));
            int rowLo = Mathf.Max(0, Mathf.FloorToInt((WorldH - maxZ) / texel));
            int rowHi = Mathf.Min(Size - 1, Mathf.CeilToInt((WorldH - minZ) / texel));
            for (int row = rowLo; row <= rowHi; row++)
            {
                float z = WorldH - (row + 0.5f) * texel;
                for (int x = x0; x <= x1; x++)
                {
                    float c = cover((x + 0.5f) * texel, z);
                    // Skipping zero coverage leaves texels outside the shape untouched, even those
                    // inside the scan box.
                    if (c <= 0) continue;
                    int i = row * Size + x;
                    // Lerps towards the colour by the coverage, so partly covered edge texels mix
                    // with the terrain or earlier shapes beneath.
                    _pixels[i] = Color32.Lerp(_pixels[i], (Color32)col, c);
                }
            }
        }

        public static Vector2 Uv(float x, float y)
        {
            // For example, (12000, 36000) gives (0.25, 0.25). u grows eastward, and v is flipped
            // so the north edge sits at 0, matching the row order Step writes.
            return new Vector2(x / WorldW, 1f - y / WorldH);
        }

        public static bool InOverworld(float x, float y)
        {
            // The bounds are inclusive, so a point exactly on an edge counts as inside.
            return x >= 0 && y >= 0 && x <= WorldW && y <= WorldH;
        }

        // The marker on top. Generated rather than shipped as assets — a blurred
        // dot and a cone are a few lines of maths and nothing to keep in step.
        static Sprite _circle, _arrow;

        public static Sprite Circle {
            get { return _circle ?? (_circle = Make(64, (u, v) => {
                // Gives the distance from the centre in pixels. Alpha is 1 within 31 pixels and
                // fades to 0 across the last pixel before 32, so the disc fills the 64-pixel
                // sprite.
                float r = Mathf.Sqrt((u - .5f) * (u - .5f) + (v - .5f) * (v - .5f)) * 64f;
                return Mathf.Clamp01(32f - r);
            })); }
        }

        public static Sprite Arrow {
            get { return _arrow ?? (_arrow = Make(64, (u, v) => {
                // Widens towards the base, pointed at the top.
                float x = (u - .5f) * 2f, y = v;
                // neckHalf is 0.85 at y 0.08 and shrinks to 0 at y 0.95, which narrows the sides
                // to a point at the top.
                float neckHalf = Mathf.InverseLerp(.95f, .08f, y) * .85f;
                float width = Mathf.Lerp(.35f, .08f, Mathf.Abs(x) / .85f);
                // The y >= width test cuts a notch into the base. At the centre line the shape
                // starts at y 0.35, and at the outer edge at 0.08, leaving swept-back tips.
                bool inside = y <= .95f && y >= .08f && Mathf.Abs(x) <= neckHalf && y >= width;
                return inside ? 1f : 0f;
            })); }
        }

        static Sprite Make(int size, System.Func<float, float, float> alpha)
        {
            // Bilinear: an arrow turns smoothly, so its silhouette has to.
            var t = new Texture2D(size, size, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp };
            t.filterMode = FilterMode.Bilinear;
            var pixels = new Color32[size * size];
            // Each pixel samples alpha at its centre in 0..1 space. Row 0 is the bottom of the
            // texture, so v grows upward and the arrow points up. The colour is always white, and
            // only alpha carries the shape.
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                    pixels[y * size + x] = new Color32(255, 255, 255,
                        (byte)(255f * alpha((x + .5f) / size, (y + .5f) / size)));
            t.SetPixels32(pixels);
            t.Apply(false);
            // The pivot is at the centre with 100 pixels per unit, so the 64-pixel sprite is 0.64
            // units across and turns about its middle.
            return Sprite.Create(t, new Rect(0, 0, size, size), new Vector2(.5f, .5f), 100);
        }
    }
}
