/*
 * Turns pointer drags on a resize grip into resize requests on the assigned WindowGeometry. It
 * converts the screen-space delta into canvas units first, and does nothing while no geometry is
 * set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Client
{
    /// <summary>
    /// Pointer drag on a window's corner grip: hand the delta, in canvas units,
    /// to the window's {WindowGeometry}.
    /// </summary>
    public class ResizeGrip : MonoBehaviour, IDragHandler
    {
        public WindowGeometry Geometry;
        // Its scale factor turns the screen-space delta into canvas units.
        private Canvas _canvas;

        public void OnDrag(PointerEventData eventData)
        {
            if (Geometry == null) return;
            // The parent canvas is looked up on the first drag and cached.
            if (_canvas == null) _canvas = GetComponentInParent<Canvas>();
            // A missing canvas or a non-positive scale factor falls back to 1. At scale 2, a
            // 10-pixel drag becomes 5 units.
            float scale = _canvas != null && _canvas.scaleFactor > 0 ? _canvas.scaleFactor : 1f;
            Geometry.Resize(eventData.delta / scale);
        }
    }
}
