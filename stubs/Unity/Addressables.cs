/*
 * Stand-in for the Unity engine's Addressables: the content folder (Assets/Content) is the catalog.
 * A location's PrimaryKey is a file's path below the folder without its extension, and its first
 * folder is its label. Operations complete at the start of the next frame, or at once when
 * subscribed to after completing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string PrimaryKey { get; }
        string InternalId { get; }
        Type ResourceType { get; }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    internal sealed class Operation<T>
    {
        public AsyncOperationStatus Status;
        public T Result;
        public Exception Error;
        public Action<AsyncOperationHandle<T>> Completed;
        public bool Done => Status != AsyncOperationStatus.None;

        public void Finish(T result, Exception error = null)
        {
            Result = result;
            Error = error;
            Status = error == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            var done = Completed;
            Completed = null;
            done?.Invoke(new AsyncOperationHandle<T>(this));
        }
    }

    public struct AsyncOperationHandle<TObject>
    {
        private readonly Operation<TObject> _op;
        internal AsyncOperationHandle(Operation<TObject> op) { _op = op; }

        public TObject Result => _op == null ? default : _op.Result;
        public AsyncOperationStatus Status => _op?.Status ?? AsyncOperationStatus.None;
        public Exception OperationException => _op?.Error;
        public bool IsDone => _op != null && _op.Done;
        public bool IsValid() => _op != null;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                if (_op.Done) value(this);
                else _op.Completed += value;
            }
            remove { if (_op != null) _op.Completed -= value; }
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private sealed class Location : IResourceLocation
        {
            public string PrimaryKey { get; init; }
            public string InternalId { get; init; }
            public Type ResourceType { get; init; }
        }

        private static string Root => Path.Combine(Application.dataPath, "Content");

        /// <summary>Loads started, for reading a run back.</summary>
        public static int LoadsStarted { get; private set; }

        private static AsyncOperationHandle<T> Later<T>(Func<T> work)
        {
            var op = new Operation<T>();
            FrameLoop.NextFrame(() =>
            {
                T result;
                try { result = work(); }
                catch (Exception e) { op.Finish(default, e); return; }
                op.Finish(result);
            });
            return new AsyncOperationHandle<T>(op);
        }

        /// <summary>The locations whose key, or whose first folder (label), is the key, of a fitting type.</summary>
        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null) =>
            Later<IList<IResourceLocation>>(() =>
            {
                var k = key as string ?? "";
                if (!Directory.Exists(Root)) return new List<IResourceLocation>();
                return Directory.EnumerateFiles(Root, "*", SearchOption.AllDirectories)
                    .OrderBy(f => f, StringComparer.Ordinal)
                    .Select(f => (File: f, Key: AssetFiles.KeyOf(Root, f)))
                    .Where(x => (x.Key == k || x.Key.StartsWith(k + "/", StringComparison.Ordinal)) && AssetFiles.Fits(x.File, type))
                    .Select(x => (IResourceLocation)new Location { PrimaryKey = x.Key, InternalId = x.File, ResourceType = AssetFiles.TypeOf(x.File) })
                    .ToList();
            });

        public static AsyncOperationHandle<T> LoadAssetAsync<T>(IResourceLocation location)
        {
            LoadsStarted++;
            // This counts every single-asset load as started before the load runs, even one that
            // later fails; LoadsStarted has no counterpart in Unity's Addressables.
            return Later(() => (T)(object)AssetFiles.Create(location.InternalId, typeof(T)));
        }

        public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(IList<IResourceLocation> locations, Action<T> callback)
        {
            LoadsStarted++;
            return Later<IList<T>>(() =>
            {
                var list = locations.Select(l => (T)(object)AssetFiles.Create(l.InternalId, typeof(T))).ToList();
                if (callback != null) foreach (var item in list) callback(item);
                return list;
            });
        }

        /// <summary>
        /// Release does nothing in this stub, so handles are never freed. In Unity, releasing a
        /// handle lowers its reference count and can unload the asset.
        /// </summary>
        public static void Release<T>(AsyncOperationHandle<T> handle) { }

        internal static void ResetCache() => LoadsStarted = 0;
    }
}
