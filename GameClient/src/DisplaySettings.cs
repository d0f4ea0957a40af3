/*
 * Holds the display and mouse settings as static state, reads them from PlayerPrefs in Load, and
 * passes the frame-rate and render-scale values to Unity through setters that clamp or validate
 * first. SetFpsCap, SetVSync and Load all end in ApplyFrameRate, so the cap and the swap interval
 * are set together. The fullscreen and resolution members act on Screen directly and keep no state
 * of their own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace Game.Client
{
    /// <summary>
    /// Graphics and mouse settings: render scale, the frame rate cap, vertical sync,
    /// fullscreen and resolution, and turn and wheel speed.
    ///
    /// Read from PlayerPrefs by Load, and applied again from the menu to take effect
    /// straight away.
    /// </summary>
    public static class DisplaySettings
    {
        /// <summary>
        /// PlayerPrefs keys read by Load; AllPrefs lists the same six.
        /// </summary>
        public const string RenderScalePref = "disp.renderScale";
        public const string FpsPref = "disp.fps";
        public const string VSyncPref = "disp.vsync";
        public const string TurnPref = "mouse.turn";
        public const string InvertPref = "mouse.invertY";
        public const string WheelPref = "mouse.wheel";

        /// <summary>The offered range: rendering happens at a fraction of the screen's size and is upscaled, so what it buys is fill rate.</summary>
        public const float RenderScaleMin = 0.5f;

        public const float RenderScaleMax = 1f;

        /// <summary>
        /// Always between 0.5 and 1 once set: SetRenderScale(0.3) stores 0.5.
        /// </summary>
        public static float RenderScale { get; private set; } = 1f;

        /// <summary>
        /// Clamp the render scale and apply it to the URP asset; skipped in the editor so
        /// the project's asset is not changed.
        /// </summary>
        public static void SetRenderScale(float v)
        {
            RenderScale = Mathf.Clamp(v, RenderScaleMin, RenderScaleMax);
            // When URP is not the active pipeline, the value is still stored but reaches no
            // renderer.
            if (!Application.isEditor
                && GraphicsSettings.currentRenderPipeline is UniversalRenderPipelineAsset urp)
                urp.renderScale = RenderScale;
        }

        /// <summary>
        /// The frame rate cap steps, 0 for unlimited. Mobile platforms offer no unlimited
        /// step, since every extra frame there is battery.
        /// </summary>
        public static int[] FpsSteps => Application.isMobilePlatform
            ? new[] { 30, 60, 120 }
            : new[] { 30, 60, 120, 0 };

        /// <summary>
        /// Always one of FpsSteps, or FpsDefault, after SetFpsCap or Load.
        /// </summary>
        public static int FpsCap { get; private set; } = 60;

        /// <summary>The default cap: 60, or the screen's own rate in a browser.</summary>
        public static int FpsDefault => IsWeb ? 0 : 60;

        /// <summary>Steps, not a continuous range — so the last choice round-trips to the same item. Anything else falls back.</summary>
        public static void SetFpsCap(int fps)
        {
            // A value not in the list, such as 45, becomes the default: 60, or 0 in a browser.
            FpsCap = Array.IndexOf(FpsSteps, fps) >= 0 ? fps : FpsDefault;
            ApplyFrameRate();
        }

        /// <summary>
        /// A cap of 0 reads as the screen rate in a browser and as unlimited elsewhere.
        /// </summary>
        public static string FpsLabel => FpsCap > 0 ? FpsCap + " FPS"
            : IsWeb ? "screen rate" : "unlimited";

        /// <summary>Vertical sync, off by default; only Windows player builds use it.</summary>
        public static bool VSync { get; private set; }

        public static void SetVSync(bool on)
        {
            // Outside Windows players this always stores false, whatever is asked.
            VSync = on && IsWindows;
            ApplyFrameRate();
        }

        static void ApplyFrameRate()
        {
            // On Windows the swap interval follows the vSync setting; the frame rate cap
            // is set everywhere, -1 for none.
            if (IsWindows)
                QualitySettings.vSyncCount = VSync ? 1 : 0;
            // -1 leaves the rate to the platform's default.
            Application.targetFrameRate = FpsCap > 0 ? FpsCap : -1;
        }

        /// <summary>Windows player builds only.</summary>
        public static bool IsWindows => Application.platform == RuntimePlatform.WindowsPlayer;

        /// <summary>Where the game runs in a browser.</summary>
        public static bool IsWeb => Application.platform == RuntimePlatform.WebGLPlayer;

        /// <summary>
        /// Fullscreen on and off. On Windows it switches between a windowed and a
        /// fullscreen window; elsewhere it flips Screen.fullScreen.
        /// </summary>
        public static void ToggleFullscreen()
        {
            // Screen.fullScreen gives the current state, so each call flips it.
            if (IsWindows)
                Screen.fullScreenMode = Screen.fullScreen
                    ? FullScreenMode.Windowed : FullScreenMode.FullScreenWindow;
            else
                Screen.fullScreen = !Screen.fullScreen;
        }

        public static bool Fullscreen => Screen.fullScreen;

        public static Vector2Int[] Resolutions()
        {
            var list = new List<Vector2Int>();
            // Monitor modes at least 1024 wide, without duplicates.
            foreach (var r in Screen.resolutions)
            {
                var v = new Vector2Int(r.width, r.height);
                // Modes that differ only in refresh rate share a width and height and are kept
                // once; narrower modes are dropped.
                if (v.x >= 1024 && !list.Contains(v)) list.Add(v);
            }
            // If no mode qualifies, the current window size is the only entry, so the list is
            // never empty.
            if (list.Count == 0) list.Add(new Vector2Int(Screen.width, Screen.height));
            // Sorted by width, then by height.
            list.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
            return list.ToArray();
        }

        /// <summary>Step to the next resolution in the list, wrapping.</summary>
        public static void NextResolution()
        {
            var list = Resolutions();
            // Stays -1 when the current size is not in the list, so the step goes to the first
            // entry, since (-1 + 1) % n = 0; from the last entry it also wraps to 0.
            int current = -1;
            for (int i = 0; i < list.Length; i++)
                if (list[i].x == Screen.width && list[i].y == Screen.height) current = i;
            var next = list[(current + 1) % list.Length];
            // Keeps the current fullscreen mode.
            Screen.SetResolution(next.x, next.y, Screen.fullScreenMode);
        }

        public static string ResolutionLabel => Screen.width + "×" + Screen.height;

        public static float TurnSpeed = 1f;
        public static bool InvertY;

        // ---- mouse speed ------------------------------------------------------------------
        public const float MouseScaleMin = 0.25f;
        public const float MouseScaleMax = 3f;
        public static float WheelSpeed = 1f;

        /// <summary>Every preference this class writes.</summary>
        public static readonly string[] AllPrefs =
        {
            RenderScalePref, FpsPref, VSyncPref, TurnPref, InvertPref, WheelPref,
        };

        public static void Load()
        {
            // Goes through SetRenderScale, so the stored value is clamped and applied.
            SetRenderScale(PlayerPrefs.GetFloat(RenderScalePref, 1f));
            FpsCap = PlayerPrefs.GetInt(FpsPref, FpsDefault);
            // A stored cap this platform does not offer, such as 0 read on a mobile device, falls
            // back to the default.
            if (Array.IndexOf(FpsSteps, FpsCap) < 0) FpsCap = FpsDefault;
            // Only a stored value of 1 counts as on, and only on Windows.
            VSync = IsWindows && PlayerPrefs.GetInt(VSyncPref, 0) == 1;
            ApplyFrameRate();
            // Turn and wheel speed are clamped to 0.25 to 3, the MouseScaleMin to MouseScaleMax
            // range.
            TurnSpeed = Mathf.Clamp(PlayerPrefs.GetFloat(TurnPref, 1f), MouseScaleMin, MouseScaleMax);
            InvertY = PlayerPrefs.GetInt(InvertPref, 0) == 1;
            WheelSpeed = Mathf.Clamp(PlayerPrefs.GetFloat(WheelPref, 1f), MouseScaleMin, MouseScaleMax);
        }
    }
}
