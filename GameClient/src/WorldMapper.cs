/*
 * Maps server plane coordinates to Unity positions at ground height, with server Y becoming
 * negative Z. For example, server (500, 200) becomes (5, 0, -2), and ToServer reverses this.
 */
using UnityEngine;

namespace Game.Client
{
    public static class WorldMapper
    {
        public const float Scale = 0.01f;
        public static Vector3 ToUnity(float serverX, float serverY) =>
            new Vector3(serverX * Scale, 0, -serverY * Scale);
        public static Vector2 ToServer(Vector3 unity) =>
            new Vector2(unity.x / Scale, -unity.z / Scale);
    }
}
