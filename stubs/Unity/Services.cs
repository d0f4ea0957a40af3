/*
 * Stand-in for the Unity engine: its services as plain state. PlayerPrefs are kept in a JSON file
 * under the persistent data path, so saved settings outlast a run. Application, Screen,
 * QualitySettings and the clipboard hold what they are set to; Debug writes to standard error;
 * Resources loads from the project's Assets/Resources folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() => $"{width} x {height}";
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        /// <summary>
        /// Settable here, while Unity's Application.platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Fixed here, while Unity returns the version set in the player settings.
        /// </summary>
        public static string version => "1.0";
        public static void Quit() => FrameLoop.QuitRequested = true;

        /// <summary>The project's Assets folder: UNITY_DATA_PATH, else GameClient/Assets found above this directory.</summary>
        public static string dataPath
        {
            // Unity's player returns its own data folder beside the executable, not a project's
            // Assets folder found by searching upward.
            get
            {
                var set = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (!string.IsNullOrEmpty(set)) return set;
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    {
                        var assets = Path.Combine(dir.FullName, "GameClient", "Assets");
                        if (Directory.Exists(assets)) return assets;
                    }
                return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
            }
        }

        /// <summary>UNITY_PERSISTENT_DATA_PATH, else a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            // Unity builds this path from the company and product names.
            get
            {
                var set = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return !string.IsNullOrEmpty(set) ? set
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin");
            }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get => fullScreenMode != FullScreenMode.Windowed; set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        /// <summary>
        /// Gives the window size, while Unity gives the desktop resolution when running in a
        /// window.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 }, new Resolution { width = 2560, height = 1440 },
        };
        /// <summary>
        /// Fixed at 96, while Unity reports the device's value, or 0 when it cannot tell.
        /// </summary>
        public static float dpi => 96f;

        /// <summary>
        /// Takes effect at once, while Unity switches only after the current frame is finished.
        /// </summary>
        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            width = w;
            height = h;
            fullScreenMode = mode;
        }
        public static void SetResolution(int w, int h, bool full) => SetResolution(w, h, full ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
    }

    public static class QualitySettings
    {
        public static ColorSpace activeColorSpace { get; set; } = ColorSpace.Linear;
        public static int vSyncCount { get; set; } = 1;
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Held in memory, while Unity reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("exception: " + e);
        /// <summary>
        /// The context is ignored, while Unity uses it to point at the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message, Object context) => LogError(message);
    }

    /// <summary>Saved settings in a JSON file: UNITY_PLAYERPREFS, else playerprefs.json under the persistent data path.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values;

        private static string FilePath
        {
            get
            {
                var set = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return !string.IsNullOrEmpty(set) ? set : Path.Combine(Application.persistentDataPath, "playerprefs.json");
            }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? new()
                    : new();
                return _values;
            }
        }

        private static void Set(string key, object value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        /// <summary>Forgets what is in memory, so the next read loads the file again (a new run).</summary>
        public static void Reload() => _values = null;
    }

    /// <summary>Assets under Assets/Resources, by path without extension.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var file = AssetFiles.Find(Path.Combine(Application.dataPath, "Resources"), path, type);
            return file == null ? null : AssetFiles.Create(file, type);
        }

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            var root = Path.Combine(Application.dataPath, "Resources");
            return AssetFiles.Under(root, folder, typeof(T)).Select(f => (T)AssetFiles.Create(f, typeof(T))).ToArray();
        }
    }

    /// <summary>
    /// Asset files: a file's type follows its extension, and the object made for it is a plain
    /// one named after the file. The same file gives the same object each time.
    /// </summary>
    internal static class AssetFiles
    {
        private static readonly Dictionary<(string, Type), Object> Made = new Dictionary<(string, Type), Object>();

        /// <summary>
        /// Every .asset file is treated as a Mesh here, while in Unity a .asset file can hold any
        /// serialized type.
        /// </summary>
        public static Type TypeOf(string file) => Path.GetExtension(file).ToLowerInvariant() switch
        {
            ".mat" => typeof(Material),
            ".shader" => typeof(Shader),
            ".wav" or ".ogg" or ".mp3" => typeof(AudioClip),
            ".png" or ".jpg" or ".tga" => typeof(Texture2D),
            ".asset" => typeof(Mesh),
            _ => typeof(GameObject),
        };

        public static bool Fits(string file, Type type) => type == null || type == typeof(Object) || type.IsAssignableFrom(TypeOf(file));

        public static string Find(string root, string key, Type type) =>
            Directory.Exists(root)
                ? Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)
                    .Where(f => KeyOf(root, f) == key && Fits(f, type)).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
                : null;

        public static IEnumerable<string> Under(string root, string folder, Type type) =>
            Directory.Exists(root)
                ? Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)
                    .Where(f => (KeyOf(root, f) + "/").StartsWith(folder.TrimEnd('/') + "/", StringComparison.Ordinal) && Fits(f, type))
                    .OrderBy(f => f, StringComparer.Ordinal)
                : Enumerable.Empty<string>();

        /// <summary>A file's path below the root, with '/' separators and no extension.</summary>
        public static string KeyOf(string root, string file)
        {
            var rel = Path.GetRelativePath(root, file).Replace('\\', '/');
            var ext = Path.GetExtension(rel);
            return ext.Length > 0 ? rel.Substring(0, rel.Length - ext.Length) : rel;
        }

        public static Object Create(string file, Type type)
        {
            var made = TypeOf(file);
            if (Made.TryGetValue((file, made), out var existing) && existing != null) return existing;
            var name = Path.GetFileNameWithoutExtension(file);
            Object obj = made == typeof(GameObject) ? GameObject.Asset(name)
                : made == typeof(Material) ? new Material(Shader.Find("Standard"))
                : made == typeof(Shader) ? Shader.Named(name)
                : made == typeof(AudioClip) ? new AudioClip()
                : made == typeof(Texture2D) ? new Texture2D(2, 2)
                : new Mesh();
            obj.name = name;
            Made[(file, made)] = obj;
            return obj;
        }
    }
}
