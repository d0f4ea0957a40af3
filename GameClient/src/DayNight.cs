/*
 * Computes the scene's lighting, sky and fog from the UTC hour every frame and pushes them into
 * the main directional light, Unity's render settings, a skybox material, shader globals and a
 * fog-wall mesh. Update reads the hour and calls LookAt and SkyAt. Those interpolate two keyframe
 * tables that are built for the current night level and cached in static fields. Apply then sets
 * the sun and ambient, and ApplySky sets the sky and hands on to FitFog and FitWall. Start finds
 * or makes the light that Update drives. The static settings are read by LoadPrefs and used each
 * frame, so a change shows on the next frame.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Game.Shared;

namespace Game.Client
{
    /// <summary>
    /// The world's clock: time of day, which turns the sun (the single main directional
    /// light) and the sky colour; plus how dark night gets.
    ///
    /// Time is the real UTC clock, so it is the same at every client with no sync
    /// protocol.
    ///
    /// The client renders; nothing here feeds the simulation.
    /// </summary>
    public class DayNight : MonoBehaviour
    {
        /// <summary>0: none; 1: characters; 2: characters and trees.</summary>
        public enum Shadows { Off = 0, Characters = 1, All = 2 }
        /// <summary>
        /// Read every frame by Update: Off turns off both the sun's shadows and the shadow-distance
        /// fitting.
        /// </summary>
        public static Shadows ShadowQuality = Shadows.Characters;

        public const string ShadowPref = "gfx.shadows";

        /// <summary>
        /// How far the world is drawn. Lowering it trades a hazier horizon for speed.
        /// </summary>
        public const float ViewDefault = 10000f;
        /// <summary>
        /// Snapped to one of GameConstants.WorldDistanceSteps by LoadPrefs; the fog, wall and draw
        /// distances below are all derived from it.
        /// </summary>
        public static float ViewDistance = ViewDefault;

        public const string ViewPref = "gfx.view";

        /// <summary>Labels for the view distance steps, shortest first.</summary>
        public static readonly string[] ViewStepNames =
            { "Very low", "Low", "Normal", "High", "Very high" };

        /// <summary>How far players and mobs are drawn.</summary>
        public const float EntityDefault = 4000f;
        /// <summary>
        /// Snapped to GameConstants.EntityDistanceSteps on load; EntityReach caps it at
        /// ViewDistance.
        /// </summary>
        public static float EntityDistance = EntityDefault;

        public const string EntityPref = "gfx.entityView";

        /// <summary>How far before the view distance the fog begins, as a fraction of it, and how far past it the fog ends.</summary>
        private const float FogDepth = 0.2f;
        /// <summary>
        /// In world units, added to ViewDistance to give FogEnd: at the default view of 10000 the
        /// fog ends at 10150.
        /// </summary>
        private const float FogPastView = 150f;

        public static readonly string[] EntityStepNames = { "Very close", "Close", "Normal", "Far" };

        /// <summary>
        /// How dark night is: a multiplier on the night light, from NightMin (darkest)
        /// to NightMax (brightest).
        /// </summary>
        public const float NightDefault = 0.3f;
        public const float NightMin = 0.1f;
        public const float NightMax = 0.6f;
        /// <summary>
        /// Passed to LookAt and SkyAt as their night argument; a new value rebuilds both cached
        /// keyframe tables once.
        /// </summary>
        public static float NightLevel = NightDefault;

        public const string NightPref = "gfx.night";

        public static void LoadPrefs()
        {
            // Stored values are clamped or snapped, so a stale or hand-edited pref still lands on
            // a valid setting: an int of 5 becomes All, and a float of 0.9 becomes NightMax.
            ShadowQuality = (Shadows)Mathf.Clamp(PlayerPrefs.GetInt(ShadowPref, (int)Shadows.Characters), 0, 2);
            NightLevel = Mathf.Clamp(PlayerPrefs.GetFloat(NightPref, NightDefault), NightMin, NightMax);
            ViewDistance = NearestStep(GameConstants.WorldDistanceSteps,
                PlayerPrefs.GetFloat(ViewPref, ViewDefault));
            EntityDistance = NearestStep(GameConstants.EntityDistanceSteps,
                PlayerPrefs.GetFloat(EntityPref, EntityDefault));
        }

        /// <summary>The discrete step nearest a value — settings are remembered steps, not free sliders.</summary>
        public static float NearestStep(float[] steps, float v)
            => steps[StepIndex(steps, v)];

        /// <summary>Index of the discrete step nearest a value.</summary>
        public static int StepIndex(float[] steps, float v)
        {
            // Starts at the first step and moves only to a strictly closer one, so a value midway
            // between two steps keeps the earlier index. An empty array returns 0, and
            // NearestStep's steps[0] then throws.
            int best = 0;
            for (int i = 1; i < steps.Length; i++)
                if (Mathf.Abs(steps[i] - v) < Mathf.Abs(steps[best] - v)) best = i;
            return best;
        }

        /// <summary>The draw limit for players and mobs, never farther than the world view.</summary>
        public static float EntityReach => Mathf.Min(EntityDistance, ViewDistance);

        /// <summary>How far before the view distance the world's fog begins.</summary>
        private static float FogBeforeView => ViewDistance * FogDepth;

        /// <summary>
        /// How far to draw: the entity reach when it is shorter than the view, otherwise
        /// a little past the view distance.
        /// </summary>
        public static float DrawDistance => EntityReach < ViewDistance
            ? EntityReach : ViewDistance + 200f;

        /// <summary>
        /// How far scenery is drawn: a little past the view distance.
        /// </summary>
        public static float WorldDrawDistance => ViewDistance + 200f;

        /// <summary>Where the distance fog ends.</summary>
        public static float FogEnd => ViewDistance + FogPastView;

        /// <summary>
        /// Takes effect on the next frame through Update; the pref is written here at once.
        /// </summary>
        public static void SetShadows(Shadows s)
        {
            ShadowQuality = s;
            PlayerPrefs.SetInt(ShadowPref, (int)s);
        }

        /// <summary>
        /// Any value other than Off or All, including an out-of-range cast, reads as characters.
        /// </summary>
        public static string ShadowLabel => ShadowQuality switch
        {
            Shadows.Off => "Shadows: off (faster)",
            Shadows.All => "Shadows: characters + trees",
            _ => "Shadows: characters",
        };

        // The one main directional light is the sun: it lights the world and casts the shadows.
        private Light _sun;

        // ---- time of day: keyframes, linear between neighbours -------
        //
        // The world is lit by one light, and the sky follows the same clock, so they
        // can never disagree about the hour. The keys vary with `night`.
        // They wrap, 0 = 24, so the fade across midnight is graded like any other.
        private readonly struct Key
        {
            /// <summary>
            /// Keys must be in ascending Hour order, because LookAt walks them front to back to
            /// find the pair around the hour.
            /// </summary>
            public readonly float Hour;
            /// <summary>
            /// Multiplied into Colour by LookAt, so the light's own intensity can stay fixed at 1.
            /// </summary>
            public readonly float Intensity;       // sun
            public readonly float Shadow;
            public readonly Color Colour;
            public readonly Color Ambient;

            /// <summary>
            /// Arguments come in the table's column order (colour, intensity, ambient, shadow), not
            /// in the field order above.
            /// </summary>
            public Key(float hour, Color colour, float intensity, Color ambient, float shadow)
            {
                Hour = hour;
                Colour = colour;
                Intensity = intensity;
                Ambient = ambient;
                Shadow = shadow;
            }
        }

        /// <summary>What the light is at a moment: where the sun points and what it is.</summary>
        public struct Look
        {
            public Quaternion Rotation;
            /// <summary>
            /// Already scaled by the keyframe intensity, which is why Apply sets the light's
            /// intensity to 1.
            /// </summary>
            public Color Colour;     // at intensity 1
            public Color Ambient;
            public float ShadowStrength;
        }

        private static readonly Color DayLight = new Color(1.00f, 0.96f, 0.90f);
        private static readonly Color DayAmbient = new Color(0.31f, 0.33f, 0.37f);
        private static readonly Color WarmLight = new Color(1.00f, 0.62f, 0.36f);
        private static readonly Color WarmAmbient = new Color(0.36f, 0.30f, 0.31f);
        private static readonly Color DuskLight = new Color(1.00f, 0.52f, 0.30f);
        private static readonly Color DuskAmbient = new Color(0.36f, 0.27f, 0.30f);
        private static readonly Color TwilightLight = new Color(0.62f, 0.52f, 0.85f);
        private static readonly Color MoonLight = new Color(0.45f, 0.62f, 1.00f);
        private static readonly Color NightTint = new Color(0.5f, 0.78f, 1.7f);

        /// <summary>
        /// The night level the keyframes were built for; they are rebuilt only when it changes.
        /// </summary>
        private static float _keysFor = -1f;

        private static Key[] _keys;

        // The lighting keyframes for a night level, cached until it changes.
        private static Key[] Keys(float night)
        {
            // An exact float comparison works because the same NightLevel value is passed each
            // frame. The -1 sentinel never equals a clamped level, so the first call always
            // builds.
            if (_keys != null && night == _keysFor) return _keys;
            _keysFor = night;

            // At the default night level of 0.3, level is 0.315 and the moon intensity is about
            // 0.205. The night ambient is NightTint scaled by about 0.199, and a darker or
            // brighter setting scales all three in proportion.
            float level   = night * 1.05f;
            float moon    = 0.5f * level / 0.77f;
            Color nightA  = NightTint * (0.5f * level / 0.79f);
            // The twilight ambient is 45% of the way from night to day ambient, and the twilight
            // intensity is halfway from the moon to 0.5.
            Color duskA   = Color.Lerp(nightA, DayAmbient, 0.45f);
            float duskI   = Mathf.Lerp(moon, 0.5f, 0.5f);

            // Rise(0.25) is 5.625, Rise(0.5) is 6.25 (SunUp), Set(0.5) is 20.75 (SunDown) and
            // Set(0.75) is 21.375. The warm keys therefore sit exactly where the sun meets the
            // horizon.
            float rise = Rise(0.25f), daybreak = Rise(0.5f);
            float set  = Set(0.5f),   dusk     = Set(0.75f);

            // Ten keys from 0 to 24 with identical first and last entries, so 23.9 and 0.1 blend
            // toward the same night look.
            var keys = new[]
            {
                //                       colour        intensity ambient         shadow
                new Key(0.00f, MoonLight,   moon,  nightA,     0.35f),
                new Key(Dawn,  MoonLight,   moon,  nightA,     0.35f),
                new Key(rise,  TwilightLight, duskI, duskA,    0.3f),
                new Key(daybreak, WarmLight, 0.6f, WarmAmbient, 0.6f),
                new Key(Morning, DayLight, 0.8f, DayAmbient, 0.7f),
                new Key(Dusk,    DayLight, 0.8f, DayAmbient, 0.7f),
                new Key(set,  DuskLight, 0.6f, DuskAmbient, 0.6f),
                new Key(dusk, TwilightLight, duskI, duskA,   0.3f),
                new Key(Night,   MoonLight,   moon,  nightA,     0.35f),
                new Key(24f,   MoonLight,   moon,  nightA,     0.35f),
            };
            _keys = keys;
            return keys;
        }

        /// <summary>
        /// Dawn to Morning is the sunrise transition and Dusk to Night the sunset one; Rise and Set
        /// pick hours inside these spans.
        /// </summary>
        private const float Dawn = 5f, Morning = 7.5f;

        /// <summary>Where sunrise and sunset are. The colours crest there; the sun is at the horizon.</summary>
        private const float SunUp = 6.25f, SunDown = 20.75f;
        private const float Dusk = 19.5f, Night = 22f;

        /// <summary>An hour between the end of night and full day (Rise), or between the end of day and full night (Set), as a fraction of that span.</summary>
        private static float Rise(float t) => Mathf.Lerp(Dawn, Morning, t);
        private static float Set(float t) => Mathf.Lerp(Dusk, Night, t);

        /// <summary>
        /// The sun across the sky: from the horizon at sunrise, over the head at noon, down to
        /// the opposite horizon at sunset. At night the same light swings back across at a
        /// fixed height.
        /// </summary>
        public static Look LookAt(double hour, float night)
        {
            // Wraps any hour, negatives included, into [0, 24): -1 gives 23 and 25.5 gives 1.5.
            float h = (float)((hour % 24d + 24d) % 24d);
            var keys = Keys(night);
            // The walk stops at the second-to-last key so keys[i + 1] always exists. At h = 23 it
            // ends with a at 22 and b at 24, giving t = 0.5.
            int i = 0;
            while (i < keys.Length - 2 && h >= keys[i + 1].Hour) i++;
            Key a = keys[i], b = keys[i + 1];

            float t = Mathf.InverseLerp(a.Hour, b.Hour, h);

            // day runs from 0 at SunUp to 1 at SunDown. At 13.5 it is 0.5, which gives pitch 65
            // and yaw 0. At sunrise the pitch is 25 and the yaw -90; at sunset the pitch is 25 and
            // the yaw 90.
            float day = Mathf.Clamp01((h - SunUp) / (SunDown - SunUp));
            var daySun = Quaternion.Euler(25f + 40f * Mathf.Sin(Mathf.PI * day),
                                          -90f + 180f * day, 0f);

            // At night the light crosses the sky again, from sundown to sunup.
            float across = ((h - SunDown + 24f) % 24f) / (SunUp + 24f - SunDown);
            // across is 0 at SunDown and 1 at SunUp over the 9.5-hour night, for example 0.55 at
            // 2:00. In daytime it exceeds 1 and clamps, but shed is then 1, so only the day path
            // shows.
            var nightSun = Quaternion.Euler(50f, -90f + 180f * Mathf.Clamp01(across), 0f);

            // Blend from the night path to the day path over dawn, and back over dusk.
            float shed = Mathf.Clamp01(Mathf.Min(
                Mathf.InverseLerp(Dawn, Rise(0.5f), h),
                Mathf.InverseLerp(Night, Set(0.5f), h)));

            // shed is 0 from Night round to Dawn and 1 from SunUp to SunDown; at 5.625 it is 0.5.
            // Colour, ambient and shadow follow the keyframe t, while the rotation follows the
            // smooth-stepped shed.
            return new Look
            {
                Rotation       = Quaternion.Slerp(nightSun, daySun, Mathf.SmoothStep(0f, 1f, shed)),
                Colour         = Color.Lerp(a.Colour * a.Intensity, b.Colour * b.Intensity, t),
                Ambient        = Color.Lerp(a.Ambient, b.Ambient, t),
                ShadowStrength = Mathf.Lerp(a.Shadow, b.Shadow, t),
            };
        }

        /// <summary>
        /// Turn the sun and the ambient light to a look. In linear colour space the
        /// colours are converted with .gamma first.
        ///
        /// Ambient is kept as a flat RenderSettings.ambientLight, not Trilight.
        /// </summary>
        public static void Apply(Light sun, Look look, bool shadows)
        {
            // gamma is true in linear colour space, where the colours are converted before they
            // are set on the light and the ambient.
            bool gamma = QualitySettings.activeColorSpace == ColorSpace.Linear;
            // A missing sun still gets the ambient update below.
            if (sun != null)
            {
                sun.transform.rotation = look.Rotation;
                sun.color = gamma ? look.Colour.gamma : look.Colour;
                // Stays 1 because the keyframe intensity is already folded into look.Colour.
                sun.intensity = 1f;
                sun.shadows = shadows ? LightShadows.Hard : LightShadows.None;
                sun.shadowStrength = look.ShadowStrength;
            }

            RenderSettings.ambientMode = AmbientMode.Flat;
            RenderSettings.ambientLight = gamma ? look.Ambient.gamma : look.Ambient;

            // The spherical-harmonic version of the same ambient, in case anything asks for it.
            var sh = new SphericalHarmonicsL2();
            sh.AddAmbientLight(look.Ambient);
            RenderSettings.ambientProbe = sh;
        }

        private void Start()
        {
            // Takes the first directional light found, in no set order, and creates one named Sun
            // when there is none, so Update always has a light to drive.
            foreach (var l in FindObjectsByType<Light>(FindObjectsSortMode.None))
                if (l.type == LightType.Directional) { _sun = l; break; }

            if (_sun == null)
            {
                _sun = new GameObject("Sun").AddComponent<Light>();
                _sun.type = LightType.Directional;
            }

            _sun.shadowBias = 0.05f;
            _sun.shadowNormalBias = 0.4f;
            RenderSettings.sun = _sun;
        }

        /// <summary>The shadow distance last applied to the pipeline.</summary>
        private float _shadowDistance = -1f;

        private void Update()
        {
            // Each frame sets the sun and ambient first, then the shadow distance, then the sky,
            // which reuses this frame's look for its glow colour.
            double now = GameClock.HourOfDay(DateTime.UtcNow);
            var look = LookAt(now, NightLevel);
            Apply(_sun, look, ShadowQuality != Shadows.Off);

            if (ShadowQuality != Shadows.Off) FitShadowDistance();

            ApplySky(SkyAt(now, NightLevel), look);
        }

        // ---- the sky --------------------------------------------------------------------
        //
        // A skybox material whose zenith and horizon colours follow the clock, so the sky
        // cannot disagree with the ground about the hour. The fog takes the horizon colour.

        private static readonly Color DayZenith = new Color(0.28f, 0.52f, 0.88f);
        private static readonly Color DayHorizon = new Color(0.70f, 0.82f, 0.93f);
        private static readonly Color WarmZenith = new Color(0.30f, 0.40f, 0.65f);
        private static readonly Color WarmHorizon = new Color(0.96f, 0.66f, 0.44f);
        private static readonly Color TwilightZenith = new Color(0.12f, 0.14f, 0.32f);
        private static readonly Color TwilightHorizon = new Color(0.52f, 0.40f, 0.48f);
        private static readonly Color NightZenith = new Color(0.03f, 0.05f, 0.12f);
        private static readonly Color NightHorizon = new Color(0.10f, 0.13f, 0.24f);

        /// <summary>Cached against the night level for the same reason the lighting keyframes are.</summary>
        private static float _skyKeysFor = -1f;

        /// <summary>
        /// Each entry is (hour, zenith, horizon), at the same hours as the lighting keys.
        /// </summary>
        private static (float, Color, Color)[] _skyKeys;

        public struct SkyLook
        {
            public Color Zenith;
            public Color Horizon;
        }

        /// <summary>
        /// The sky's colours, keyed by the hour like the light: zenith and horizon, linear
        /// between keys. The hours come from the light's own so the two change at the same
        /// moment.
        /// </summary>
        public static SkyLook SkyAt(double hour, float night)
        {
            // Rebuilt on the first call and whenever the night level changes; the -1 sentinel
            // never matches a clamped level.
            if (_skyKeys == null || night != _skyKeysFor)
            {
                _skyKeysFor = night;

                // At the default level the night colours are used as they are.
                float k = Mathf.Clamp(night / NightDefault, 0.5f, 2f);
                // k scales the night colours with the darkness setting. It is 1 at 0.3, clamps to
                // 0.5 at NightMin (0.1 / 0.3 would be 0.33) and reaches 2 at NightMax.
                Color nz = NightZenith * k, nh = NightHorizon * k;

                _skyKeys = new[]
                {
                    (0f,    nz, nh),
                    (Dawn,  nz, nh),
                    (Rise(0.25f), TwilightZenith, TwilightHorizon),
                    (Rise(0.5f),  WarmZenith,     WarmHorizon),
                    (Morning,     DayZenith,      DayHorizon),
                    (Dusk,        DayZenith,      DayHorizon),
                    (Set(0.5f),  WarmZenith,     WarmHorizon),
                    (Set(0.75f),   TwilightZenith, TwilightHorizon),
                    (Night,  nz, nh),
                    (24f,     nz, nh),
                };
            }
            var keys = _skyKeys;

            // Uses the same wrap and the same bounded walk as LookAt, so keys[i + 1] always
            // exists.
            float h = (float)((hour % 24d + 24d) % 24d);
            int i = 0;
            while (i < keys.Length - 2 && h >= keys[i + 1].Item1) i++;

            float t = Mathf.InverseLerp(keys[i].Item1, keys[i + 1].Item1, h);
            return new SkyLook
            {
                Zenith  = Color.Lerp(keys[i].Item2, keys[i + 1].Item2, t),
                Horizon = Color.Lerp(keys[i].Item3, keys[i + 1].Item3, t),
            };
        }

        // The skybox material, made once from the Sky shader; null when there is none.
        private static Material _skyMaterial;
        private static bool _skyTried;

        private static void ApplySky(SkyLook sky, Look look)
        {
            var cam = Camera.main;
            // Without a main camera nothing is set, including the fog, until one exists.
            if (cam == null) return;

            // The shader is looked up once. If it is missing, _skyTried stays set and the
            // flat-colour branch below runs every frame.
            if (!_skyTried)
            {
                _skyTried = true;
                var shader = Resources.Load<Shader>("Shaders/Sky");
                if (shader != null && shader.isSupported)
                    _skyMaterial = new Material(shader);
                else
                    Debug.LogWarning("[DayNight] no sky shader; the background stays a flat colour.");
            }

            if (_skyMaterial != null)
            {
                bool gamma = QualitySettings.activeColorSpace == ColorSpace.Linear;
                _skyMaterial.SetColor("_Zenith", sky.Zenith);
                _skyMaterial.SetColor("_Horizon", sky.Horizon);
                // The glow is half the sun's colour, converted the same way as the light's colour
                // in linear space.
                _skyMaterial.SetColor("_Glow", (gamma ? look.Colour.gamma : look.Colour) * 0.5f);

                // Compared first so the property is written only when it differs.
                if (RenderSettings.skybox != _skyMaterial) RenderSettings.skybox = _skyMaterial;

                // The skybox draws only where nothing opaque went first.
                if (cam.clearFlags != CameraClearFlags.Skybox) cam.clearFlags = CameraClearFlags.Skybox;
            }
            else
            {
                // Fallback: the background is filled with the horizon colour, so it still follows
                // the clock.
                cam.clearFlags = CameraClearFlags.SolidColor;
                cam.backgroundColor = sky.Horizon;
            }
            // Both fogs take the horizon colour, so distant ground fades into the edge of the sky.
            RenderSettings.fogColor = sky.Horizon;
            Shader.SetGlobalColor(RingFogColorId, sky.Horizon);

            FitFog(cam);
        }

        // The radial fog's centre: the focus the fog is measured from.
        private static readonly int RingFogCenterId = Shader.PropertyToID("_RingFogCenter");

        // The radial fog's start, one over its length, and whether it is on.
        private static readonly int RingFogParamsId = Shader.PropertyToID("_RingFogParams");

        // The radial fog's colour: the sky's horizon.
        private static readonly int RingFogColorId = Shader.PropertyToID("_RingFogColor");

        /// <summary>
        /// Match the distance fog to the camera, set the radial fog around the focus, and
        /// frame the wall.
        /// </summary>
        private static void FitFog(Camera cam)
        {
            // Focus comes from CameraRig and may be null. When it is, the radial fog is flagged
            // off, the wall is hidden and the distance fog is disabled.
            var focus = CameraRig.Focus;
            // hold and end are a hundredth of the fog start and end. At the default view of 10000
            // the fog starts at 8000 and ends at 10150, so hold is 80 and end is 101.5.
            float hold = (ViewDistance - FogBeforeView) * WorldMapper.Scale;
            float end = FogEnd * WorldMapper.Scale;

            // Past the fog end there is nothing of the world to draw, so the far plane
            // sits just beyond it.
            float far = Mathf.Max(1000f, end + 50f);
            // The far plane is never below 1000: at the default view, end + 50 is 151.5, so it
            // stays 1000. Approximately keeps it from being rewritten every frame.
            if (!Mathf.Approximately(cam.farClipPlane, far)) cam.farClipPlane = far;

            // Shader globals, so every shader that folds the fog in uses the same centre
            // and ramp.
            Shader.SetGlobalVector(RingFogCenterId, focus ?? Vector3.zero);
            // x is the ramp start and y is one over its length (1/21.5 at the default view, with
            // the length floored so it cannot divide by zero). z is 1 only when there is a focus.
            Shader.SetGlobalVector(RingFogParamsId,
                new Vector4(hold, 1f / Mathf.Max(1e-3f, end - hold), focus.HasValue ? 1f : 0f, 0f));

            // The wall's radius starts from the fog end.
            FitWall(cam, focus, end);

            // The ordinary distance fog, measured along the view from the focus; off when
            // there is no focus or the camera looks nearly straight down.
            var forward = cam.transform.forward;
            // along is the horizontal length of the view direction, 1 when looking level and 0
            // when looking straight down; below 0.15 the fog is switched off.
            float along = new Vector2(forward.x, forward.z).magnitude;
            if (!focus.HasValue || along < 0.15f)
            {
                if (RenderSettings.fog) RenderSettings.fog = false;
                return;
            }

            // distance is the focus's depth along the view. The start and end offsets are
            // shortened by along, so a steeper camera pulls the fog in. The start is floored at 0
            // and the end is not.
            float distance = Vector3.Dot(focus.Value - cam.transform.position, forward);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogStartDistance = Mathf.Max(0f, distance + hold * along);
            RenderSettings.fogEndDistance = distance + end * along;
            if (!RenderSettings.fog) RenderSettings.fog = true;
        }

        // The fog wall: an opaque ring mesh about the focus, fading out toward its top.
        // Centred on the focus rather than the camera, so it stays still while the camera
        // turns.
        private static void FitWall(Camera cam, Vector3? focus, float radius)
        {
            // The wall is built on the first call only. If the shader is missing, _wall stays null
            // and every later call returns below.
            if (!_wallTried)
            {
                _wallTried = true;

                // Resources first; Shader.Find as a fallback for a build without the copy.
                var shader = Resources.Load<Shader>("Shaders/FogWall") ?? Shader.Find("L2Clone/FogWall");
                if (shader == null || !shader.isSupported)
                {
                    Debug.LogWarning("[DayNight] no fog wall shader.");
                    return;
                }
                // The mesh and material are made once and kept; shadows are off, so the ring
                // neither casts nor receives them.
                var wall = new GameObject("FogWall", typeof(MeshFilter), typeof(MeshRenderer));
                wall.GetComponent<MeshFilter>().sharedMesh = WallMesh();
                var renderer = wall.GetComponent<MeshRenderer>();
                renderer.sharedMaterial = new Material(shader) { name = "FogWall" };
                renderer.shadowCastingMode = ShadowCastingMode.Off;
                renderer.receiveShadows = false;
                _wall = wall.transform;
            }

            if (_wall == null) return;

            // Hidden while there is no focus, and toggled only when the state changes.
            bool shown = focus.HasValue;
            if (_wall.gameObject.activeSelf != shown) _wall.gameObject.SetActive(shown);
            if (!shown) return;

            // Centred on the focus, and wide enough to reach past the camera, so the
            // camera is always inside the wall.
            var back = cam.transform.position - focus.Value;
            // Example: with a fog radius of 101.5 and the camera 20 units back horizontally, the
            // radius stays 101.5; with the camera 120 back, it grows to 123.
            radius = Mathf.Max(radius, new Vector2(back.x, back.z).magnitude + 3f);
            float height = Mathf.Max(2f, back.y + 2f);
            // The base sits one unit below the focus. The y scale of (height + 1) / WallOpaque lifts the
            // opaque band, which ends at WallOpaque of the mesh height, to height + 1 above the
            // base. That is two units above the camera whenever the camera is not below the focus.
            _wall.position = new Vector3(focus.Value.x, focus.Value.y - 1f, focus.Value.z);

            // The mesh is one unit tall; the scale stretches it to reach above the camera.
            _wall.localScale = new Vector3(radius, (height + 1f) / WallOpaque, radius);
        }

        private static Transform _wall;

        /// <summary>
        /// Set on the first attempt whether or not it succeeds, so a missing shader is reported
        /// once.
        /// </summary>
        private static bool _wallTried;

        /// <summary>Height of the middle ring: the wall is opaque up to it and fades out to the top.</summary>
        private const float WallOpaque = 0.5f;

        /// <summary>The fog wall mesh, made once: a unit cylinder of three rings, opaque at the bottom two and transparent at the top.</summary>
        private static Mesh WallMesh()
        {
            // The column at j = 96 repeats the yaw of column 0 (2π) with its own vertices, so the
            // ring closes without indexing back to the start: 97 × 3 = 291 vertices.
            const int segments = 96;
            var vertices = new Vector3[(segments + 1) * 3];
            var colours = new Color[vertices.Length];
            // Each segment has two quads (the bottom band and the fading top band) of two
            // triangles each: 96 × 2 × 6 = 1152 indices.
            var indices = new int[segments * 2 * 3 * 2];
            float[] rings = { 0f, WallOpaque, 1f }, alphas = { 1f, 1f, 0f };
            for (int j = 0; j <= segments; j++)
            {
                float yaw = j * Mathf.PI * 2f / segments;
                for (int s = 0; s < 3; s++)
                {
                    // Vertex j * 3 + s is ring s of column j. The unit radius and height leave the
                    // real size to FitWall's scale.
                    vertices[j * 3 + s] = new Vector3(Mathf.Cos(yaw), rings[s], Mathf.Sin(yaw));
                    // Alpha is 1 on the bottom two rings and 0 on the top ring, so the colour
                    // interpolation fades the upper band.
                    colours[j * 3 + s] = new Color(1f, 1f, 1f, alphas[s]);
                }
            }

            int i = 0;
            for (int j = 0; j < segments; j++)
                for (int s = 0; s < 2; s++)
                {
                    // a and b are a column's lower and upper ring, and c and d are the same rings
                    // one column on; the two triangles share the edge b–c.
                    int a = j * 3 + s, b = a + 1, c = (j + 1) * 3 + s, d = c + 1;
                    indices[i++] = a;
                    indices[i++] = b;
                    indices[i++] = c;
                    indices[i++] = c;
                    indices[i++] = b;
                    indices[i++] = d;
                }

            var mesh = new Mesh { name = "FogWall", vertices = vertices, colors = colours, triangles = indices };
            // Bounds cover the unit cylinder: centred at half height, 2 wide for the radius of 1,
            // and 1 tall.
            mesh.bounds = new Bounds(new Vector3(0f, 0.5f, 0f), new Vector3(2f, 1f, 2f));
            return mesh;
        }

        /// <summary>
        /// Fit the shadow distance to the ground the camera sees, between 30 and 250 metres.
        /// </summary>
        private void FitShadowDistance()
        {
            // The editor is skipped, which leaves the pipeline's own distance in force
            // while testing its lighting rig; a player's machine always fits.
            if (Application.isEditor) return;

            var cam = Camera.main;
            // Needs a main camera and URP as the active pipeline; otherwise the pipeline's shadow
            // distance is left as it is.
            if (cam == null || !(GraphicsSettings.currentRenderPipeline is UniversalRenderPipelineAsset urp)) return;

            // Up to where the ground crosses the corners of the screen, and never past
            // this limit.
            const float plane = 250f;
            // The ground is taken as the y = 0 plane.
            var floor = new Plane(Vector3.up, Vector3.zero);
            float far = 0f;
            foreach (var corner in new[] {
                new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(0, 0, 0), new Vector3(1, 0, 0) })
            {
                // A corner ray that misses the plane, such as one pointing above the horizon,
                // counts as the 250 limit.
                var ray = cam.ViewportPointToRay(corner);
                far = UnityEngine.Mathf.Max(far, floor.Raycast(ray, out float d) ? d : plane);
            }
            // A little past the view's deepest ground, at least 30 metres.
            float distance = UnityEngine.Mathf.Clamp(far * 1.05f + 2f, 30f, plane);

            // Only when it would actually move: comparing now to what was last applied keeps
            // a 5% hysteresis, so it is not writing the property every frame on jitter.
            if (UnityEngine.Mathf.Abs(distance - _shadowDistance) < _shadowDistance * 0.05f) return;
            // Example: if the corners reach at most 100, distance is 107. If the next frame gives
            // 110, the difference of 3 is under 5% of 107, so nothing changes. _shadowDistance
            // starts at -1, which makes the threshold negative, so the first fit always applies.
            _shadowDistance = distance;
            urp.shadowDistance = distance;
        }
    }
}
