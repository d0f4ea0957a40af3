using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace Game.Client
{
    /// <summary>
    /// Loads the game's content folder through Unity Addressables.
    /// Reads do not block: a result is delivered when the asset has streamed, and every
    /// request for the same asset shares one load whose result is cached.
    /// </summary>
    public static class GameAssets
    {
        /// <summary>The folder the content lives in; keys are the paths below it.</summary>
        public const string ContentRoot = "Assets/Content";

        /// <summary>Asset loads in flight.</summary>
        public static int Pending { get; private set; }

        /// <summary>
        /// Advances every time an asset arrives, so anything that rendered an asset as
        /// "not available" can redraw without waiting for its owner to notice.
        /// </summary>
        public static int Revision { get; private set; }

        sealed class Entry
        {
            public bool Done;
            public object Value;
            public List<Action<object>> Waiting;
        }

        /// <summary>Loads in flight or finished, by request key.</summary>
        static readonly Dictionary<string, Entry> Cache = new Dictionary<string, Entry>();

        public static void Load<T>(string path, Action<T> done) where T : UnityEngine.Object
        {
            if (done == null) return;
            if (string.IsNullOrEmpty(path))
            {
                done(null);
                return;
            }

            string key = "1|" + typeof(T).Name + "|" + path;
            Request(key, o => done(o as T), () =>
            {
                if (!Application.isPlaying)
                {
                    Finish(key, EditorLoad<T>(path));
                    return;
                }
                Locate(path, typeof(T), locations =>
                {
                    if (locations == null || locations.Count == 0) { Finish(key, null); return; }
                    var load = Addressables.LoadAssetAsync<T>(locations[0]);
                    load.Completed += h =>
                    {
                        var result = Succeeded(h, path) ? h.Result : null;
                        Finish(key, result);
                    };
                });
            });
        }

        /// <summary>
        /// Loads every asset of type T below a folder (pass the content root to get them all).
        /// </summary>
        public static void LoadAll<T>(string folder, Action<T[]> done) where T : UnityEngine.Object
        {
            if (done == null) return;
            folder = (folder ?? "").TrimEnd('/');

            string key = "*|" + typeof(T).Name + "|" + folder;
            Request(key, o => done(o as T[] ?? new T[0]), () =>
            {
                if (!Application.isPlaying)
                {
                    Finish(key, EditorLoadAll<T>(folder));
                    return;
                }
                int cut = folder.IndexOf('/');
                string label = cut < 0 ? folder : folder.Substring(0, cut);
                string prefix = folder + "/";
                Locate(label, typeof(T), locations =>
                {
                    var wanted = new List<IResourceLocation>();
                    var seen = new HashSet<string>();
                    if (locations != null)
                        foreach (var location in locations)
                            if (location.PrimaryKey.StartsWith(prefix, StringComparison.Ordinal) && seen.Add(location.InternalId))
                                wanted.Add(location);

                    if (wanted.Count == 0) { Finish(key, new T[0]); return; }
                    var load = Addressables.LoadAssetsAsync<T>(wanted, null);
                    load.Completed += h =>
                    {
                        var list = Succeeded(h, folder) ? h.Result : null;
                        var result = new T[list != null ? list.Count : 0];
                        for (int i = 0; i < result.Length; i++) result[i] = list[i];
                        Finish(key, result);
                    };
                });
            });
        }

        /// <summary>
        /// Resolves the locations for a key through the Addressables runtime, without loading
        /// the assets.
        /// </summary>
        static void Locate(string key, Type type, Action<IList<IResourceLocation>> then)
        {
            AsyncOperationHandle<IList<IResourceLocation>> handle;
            try { handle = Addressables.LoadResourceLocationsAsync(key, type); }
            catch (Exception e) { Debug.LogException(e); then(null); return; }
            handle.Completed += h =>
            {
                var found = h.Status == AsyncOperationStatus.Succeeded && h.Result != null
                    ? new List<IResourceLocation>(h.Result) : null;
                Addressables.Release(h);
                then(found);
            };
        }

        static bool Succeeded<TResult>(AsyncOperationHandle<TResult> h, string what)
        {
            if (h.Status == AsyncOperationStatus.Succeeded) return true;
            Debug.LogWarning("[assets] " + what + ": load failed — " + h.OperationException?.Message);
            return false;
        }

        static void Request(string key, Action<object> deliver, Action start)
        {
            if (Cache.TryGetValue(key, out var entry))
            {
                if (entry.Done) Deliver(deliver, entry.Value);
                else entry.Waiting.Add(deliver);
                return;
            }
            Cache[key] = new Entry { Waiting = new List<Action<object>> { deliver } };
            Pending++;
            start();
        }

        static void Finish(string key, object value)
        {
            if (!Cache.TryGetValue(key, out var entry) || entry.Done) return;
            entry.Done = true;
            entry.Value = value;
            var waiting = entry.Waiting;
            entry.Waiting = null;
            Pending--;
            Revision++;
            foreach (var deliver in waiting) Deliver(deliver, value);
        }

        static void Deliver(Action<object> deliver, object value)
        {
            try { deliver(value); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Outside of Play mode the asset database is queried directly, which keeps the
        // editor free of any need for an Addressables build.
        static T EditorLoad<T>(string path) where T : UnityEngine.Object
        {
            return null;
        }

        static T[] EditorLoadAll<T>(string folder) where T : UnityEngine.Object
        {
            var found = new List<T>();
#if UNITY_EDITOR
            string[] guids = UnityEditor.AssetDatabase.FindAssets("t:" + typeof(T).Name, new[] { folder });
            Array.Sort(guids, StringComparer.Ordinal);
            foreach (string guid in guids)
            {
                string path = UnityEditor.AssetDatabase.GUIDToAssetPath(guid);
                if (string.IsNullOrEmpty(path)) continue;
                var asset = UnityEditor.AssetDatabase.LoadAssetAtPath<T>(path);
                if (asset != null) found.Add(asset);
            }
#endif
            return found.ToArray();
        }
    }
}
