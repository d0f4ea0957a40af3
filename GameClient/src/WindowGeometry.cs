/*
 * A window's size, changed by a resize grip. The grip sits at the bottom-right corner, so a drag
 * right widens the window and a drag down makes it taller, while the top-left corner stays put. The
 * size never falls below MinSize.
 */
using UnityEngine;

namespace Game.Client
{
    public class WindowGeometry : MonoBehaviour
    {
        /// <summary>The window's panel; this object's own when unset.</summary>
        public RectTransform Target;
        public Vector2 MinSize = new Vector2(200f, 120f);

        /// <summary>Grows the window by a delta in canvas units (y up, as the pointer reports it).</summary>
        public void Resize(Vector2 delta)
        {
            var rt = Target != null ? Target : transform as RectTransform;
            if (rt == null) return;
            var old = rt.sizeDelta;
            var size = new Vector2(Mathf.Max(MinSize.x, old.x + delta.x), Mathf.Max(MinSize.y, old.y - delta.y));
            var grown = size - old;
            rt.sizeDelta = size;
            // Keeps the top-left corner where it was, whatever the pivot.
            rt.anchoredPosition += new Vector2(grown.x * rt.pivot.x, -grown.y * (1f - rt.pivot.y));
        }
    }
}
