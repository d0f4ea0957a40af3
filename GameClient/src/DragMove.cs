/*
 * Lets a UI handle drag its Target panel. A pointer press brings the panel in front of its
 * siblings, and each drag delta, divided by the canvas scale factor, moves the panel's anchored
 * position. Clamp then shifts the panel back so at least 60 units stay inside the root canvas
 * area, or the parent when there is no canvas. Locked stops movement but not the raising.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Client
{
    /// <summary>
    /// Dragging a window by the handle this sits on: the press raises the panel above its
    /// siblings, and a drag moves it while keeping part of it on the screen.
    /// </summary>
    public class DragMove : MonoBehaviour, IDragHandler, IPointerDownHandler
    {
        /// <summary>The panel this moves.</summary>
        public RectTransform Target;
        /// <summary>A pinned panel does not move.</summary>
        public bool Locked;
        /// <summary>
        /// Found on the first drag and cached; Clamp reads it only after OnDrag has set it.
        /// </summary>
        private Canvas _canvas;
        /// <summary>
        /// One corner buffer shared by all instances and reused on every Clamp.
        /// </summary>
        private static readonly Vector3[] _corners = new Vector3[4];

        /// <summary>Raise the pressed panel above its siblings.</summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (Target != null) Target.SetAsLastSibling();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (Target == null || Locked) return;
            if (_canvas == null) _canvas = GetComponentInParent<Canvas>();
            // Screen-pixel deltas become canvas units: at scale 2 a 10 px drag moves the panel 5
            // units; with no canvas or a non-positive factor the scale is 1.
            var scale = _canvas != null && _canvas.scaleFactor > 0f ? _canvas.scaleFactor : 1f;
            Target.anchoredPosition += eventData.delta / scale;
            Clamp();
        }

        /// <summary>
        /// Kept on the screen: at least 60 px of the panel stays inside the root canvas (or the
        /// parent, when there is none), so a panel can never be thrown out of reach.
        /// </summary>
        private void Clamp()
        {
            // Works in parent space, building the panel's rectangle from its anchor point (placed
            // by the pivot between the two anchors), anchoredPosition, pivot and size.
            var parent = Target.parent as RectTransform;
            if (parent == null) return;
            var size = Target.rect.size;
            var anchor = new Vector2(
                Mathf.Lerp(parent.rect.xMin, parent.rect.xMax, Mathf.Lerp(Target.anchorMin.x, Target.anchorMax.x, Target.pivot.x)),
                Mathf.Lerp(parent.rect.yMin, parent.rect.yMax, Mathf.Lerp(Target.anchorMin.y, Target.anchorMax.y, Target.pivot.y)));
            var position = Target.anchoredPosition;
            var lowerLeft = anchor + position - new Vector2(Target.pivot.x * size.x, Target.pivot.y * size.y);
            var upperRight = lowerLeft + size;
            var dx = 0f;
            var dy = 0f;
            var bounds = parent.rect;
            var root = _canvas != null ? _canvas.rootCanvas.transform as RectTransform : null;
            if (root != null)
            {
                root.GetWorldCorners(_corners);
                // GetWorldCorners gives bottom-left at index 0 and top-right at index 2.
                Vector2 min = parent.InverseTransformPoint(_corners[0]);
                Vector2 max = parent.InverseTransformPoint(_corners[2]);
                bounds = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
            }
            const float Keep = 60f;
            // Each axis is corrected on one side at most: with bounds 0..1000 and a panel spanning
            // -300..-250, dx = 60 + 250 = 310, so it ends at 10..60.
            if (upperRight.x < bounds.xMin + Keep) dx = bounds.xMin + Keep - upperRight.x;
            else if (lowerLeft.x > bounds.xMax - Keep) dx = bounds.xMax - Keep - lowerLeft.x;
            if (upperRight.y < bounds.yMin + Keep) dy = bounds.yMin + Keep - upperRight.y;
            else if (lowerLeft.y > bounds.yMax - Keep) dy = bounds.yMax - Keep - lowerLeft.y;
            // Writes back only when a correction is needed.
            if (dx != 0f || dy != 0f) Target.anchoredPosition = position + new Vector2(dx, dy);
        }
    }
}
