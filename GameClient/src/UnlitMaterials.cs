/*
 * Unlit materials made in code for entity bodies and halos: an opaque one and a transparent one,
 * coloured through the pipeline's base colour. Without the unlit shader there is no material and
 * callers keep their own.
 */
using UnityEngine;

namespace Game.Client
{
    public static class UnlitMaterials
    {
        private const string ShaderName = "Universal Render Pipeline/Unlit";

        public static Material Create(Color color)
        {
            var shader = Shader.Find(ShaderName);
            if (shader == null || !shader.isSupported) return null;
            var m = new Material(shader);
            SetColor(m, color);
            return m;
        }

        /// <summary>Alpha-blended, drawn in the transparent queue; the colour's alpha is the opacity.</summary>
        public static Material CreateTransparent(Color color)
        {
            var m = Create(color);
            if (m == null) return null;
            m.SetFloat("_Surface", 1f);
            m.SetFloat("_Blend", 0f);
            m.renderQueue = 3000;
            return m;
        }

        public static void SetColor(Material m, Color color)
        {
            if (m == null) return;
            m.SetColor("_BaseColor", color);
            m.SetColor("_Color", color);
        }
    }
}
