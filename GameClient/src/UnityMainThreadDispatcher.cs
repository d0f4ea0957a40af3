/*
 * Lets any thread queue actions that run later, in order, on Unity's main thread during Update.
 * Enqueue and Update share one static queue guarded by a lock. Instance creates a persistent
 * object on first use when none exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game.Client
{
    public class UnityMainThreadDispatcher : MonoBehaviour
    {
        /// <summary>
        /// Static and locked, because producers on other threads and the main-thread Update both
        /// touch it.
        /// </summary>
        private static readonly Queue<Action> _queue = new Queue<Action>();
        private static UnityMainThreadDispatcher _instance;

        public static UnityMainThreadDispatcher Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    _instance = go.AddComponent<UnityMainThreadDispatcher>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        private void Awake()
        {
            // A dispatcher placed in a scene becomes the instance if none was created yet.
            if (_instance == null) _instance = this;
        }

        public void Enqueue(Action action)
        {
            if (action == null) return;
            lock (_queue) { _queue.Enqueue(action); }
        }

        private void Update()
        {
            while (true)
            {
                Action item = null;
                lock (_queue)
                {
                    // Only one item is taken under the lock and it runs outside it. An action can
                    // therefore enqueue more work without blocking, and that work runs in the same
                    // loop.
                    if (_queue.Count > 0) item = _queue.Dequeue();
                }
                if (item == null) break;
                // A failing action is logged and the loop carries on with the rest.
                try { item(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
