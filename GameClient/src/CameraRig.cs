/*
 * The main camera's rig: it follows the local character from behind and above and publishes Focus,
 * the world point the view is built, culled and fogged around. Until there is a local character the
 * camera waits over the home town and Focus stays null.
 */
using Game.Shared;
using UnityEngine;

namespace Game.Client
{
    public class CameraRig : MonoBehaviour
    {
        /// <summary>The point the view is built around; null when there is none.</summary>
        public static Vector3? Focus;

        public EntityManager Entities;
        /// <summary>How far the camera sits from the focus, in Unity units, and how steeply it looks down.</summary>
        public float Distance = 14f;
        public float Pitch = 40f;

        private void Awake()
        {
            Focus = null;
            var home = Towns.All[0];
            Place(WorldMapper.ToUnity(home.X, home.Y));
        }

        private void LateUpdate()
        {
            var self = Entities != null ? Entities.Find(Entities.SelfId) : null;
            if (self == null) { Focus = null; return; }
            var ground = self.transform.position;
            ground.y = 0f;
            Focus = ground;
            Place(ground);
        }

        private void Place(Vector3 target)
        {
            transform.rotation = Quaternion.Euler(Pitch, 0f, 0f);
            transform.position = target - transform.forward * Distance;
        }

        private void OnDestroy()
        {
            Focus = null;
        }
    }
}
