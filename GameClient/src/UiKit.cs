/*
 * Small helpers that build UI pieces in code: a coloured box, a text label, and the placing of a
 * RectTransform by anchor, pivot, position and size or stretched to its parent. Also the palette
 * the pieces share.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Client
{
    public static class UiKit
    {
        public static readonly Color Border = new Color(0.08f, 0.07f, 0.06f, 0.92f);
        public static readonly Color PanelLight = new Color(0.27f, 0.25f, 0.22f, 0.95f);
        public static readonly Color Text = new Color(0.93f, 0.9f, 0.82f, 1f);

        /// <summary>A coloured box under the parent; raycast decides whether it catches the pointer.</summary>
        public static Image Box(Transform parent, string name, Color color, bool raycast)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var image = go.AddComponent<Image>();
            image.color = color;
            image.raycastTarget = raycast;
            return image;
        }

        public static RectTransform Rect(GameObject go)
        {
            var rt = go.GetComponent<RectTransform>();
            return rt != null ? rt : go.AddComponent<RectTransform>();
        }

        /// <summary>Anchors both corners at one point and places the pivot there with the given size.</summary>
        public static void Place(RectTransform rt, Vector2 anchor, Vector2 pivot, Vector2 position, Vector2 size)
        {
            rt.anchorMin = anchor;
            rt.anchorMax = anchor;
            rt.pivot = pivot;
            rt.sizeDelta = size;
            rt.anchoredPosition = position;
        }

        /// <summary>Fills the parent, inset by each side.</summary>
        public static void Stretch(RectTransform rt, float left, float right, float top, float bottom)
        {
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(-(left + right), -(top + bottom));
            rt.anchoredPosition = new Vector2((left - right) / 2f, (bottom - top) / 2f);
        }

        public static TextMeshProUGUI Label(Transform parent, string text, int size, Color color, TextAlignmentOptions align)
        {
            var go = new GameObject("Label", typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var label = go.AddComponent<TextMeshProUGUI>();
            label.text = text;
            label.fontSize = size;
            label.color = color;
            label.alignment = align;
            label.raycastTarget = false;
            return label;
        }
    }
}
