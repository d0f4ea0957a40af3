/*
 * Renders one player figure into its own RenderTexture for the menus. Create places a stage at
 * StageOrigin and Build(width, height) adds the texture, the camera and three point lights. Show
 * asks ModelLibrary for the prefab, and only the newest request's callback rebuilds the figure.
 * The yaw and visibility are kept in fields, so a rebuilt figure keeps the current turn and shown
 * state. CharacterPreviewDrag turns pointer drags into Turn calls.
 */
using System.Collections.Generic;
using Game.Shared;
using UnityEngine;

namespace Game.Client
{
    /// <summary>
    /// One figure on a stage under the floor, filmed into its own RenderTexture — the menus'
    /// view of a character before it logs in. The same look as the player in the world; drag to turn.
    /// </summary>
    public class CharacterPreview : MonoBehaviour
    {
        /// <summary>The yaw the figure stands at when facing front.</summary>
        public const float FrontYaw = 160f;

        /// <summary>Under the map, where no world light can find the figure.</summary>
        public static readonly Vector3 StageOrigin = new Vector3(0f, -5000f, 0f);

        /// <summary>
        /// The preview creates this texture and releases it in OnDestroy.
        /// </summary>
        public RenderTexture Texture { get; private set; }

        Camera _cam;
        GameObject _model;
        readonly List<GameObject> _held = new List<GameObject>();
        Animator _animator;
        /// <summary>
        /// The yaw lives here rather than on the model, so it survives each rebuild.
        /// </summary>
        float _yaw = FrontYaw;
        bool _visible = true;
        /// <summary>
        /// Counts Show calls so that a slow prefab load cannot replace a newer one.
        /// </summary>
        int _request;

        public static CharacterPreview Create(int width, int height)
        {
            var obj = new GameObject("CharacterPreview");
            obj.transform.position = StageOrigin;
            var preview = obj.AddComponent<CharacterPreview>();
            preview.Build(width, height);
            return preview;
        }

        void Build(int width, int height)
        {
            // The texture has a 24-bit depth buffer and 4x multisampling.
            Texture = new RenderTexture(width, height, 24) { antiAliasing = 4, name = "CharacterPreview" };

            var camObj = new GameObject("PreviewCamera");
            camObj.transform.SetParent(transform, false);
            _cam = camObj.AddComponent<Camera>();
            _cam.clearFlags = CameraClearFlags.SolidColor;
            _cam.backgroundColor = new Color(0.1f, 0.11f, 0.13f, 1f);
            _cam.fieldOfView = 30f;
            _cam.nearClipPlane = 0.3f;
            _cam.farClipPlane = 15f;
            _cam.targetTexture = Texture;
            _cam.transform.localRotation = Quaternion.Euler(4f, 180f, 0f);
            // The camera sits 5 units behind a point 1 unit above the stage floor, looking back at
            // it. With a 4° pitch, forward is about (0, -0.07, -1), which puts the camera near (0,
            // 1.35, 4.99).
            _cam.transform.localPosition = new Vector3(0f, 1f, 0f) - _cam.transform.forward * 5f;

            AddLight("Key", new Vector3(-1.8f, 2.6f, 2.6f), new Color(1f, 0.95f, 0.88f), 14f);
            AddLight("Fill", new Vector3(2.2f, 1.2f, 2.4f), new Color(0.75f, 0.82f, 1f), 6f);
            // The lights are parented to the stage, reach 8 units and cast no shadows.
            AddLight("Rim", new Vector3(0.6f, 2.2f, -2.2f), new Color(1f, 1f, 1f), 6f);
        }

        void AddLight(string name, Vector3 local, Color colour, float intensity)
        {
            var obj = new GameObject(name);
            obj.transform.SetParent(transform, false);
            obj.transform.localPosition = local;
            var light = obj.AddComponent<Light>();
            light.type = LightType.Point;
            light.color = colour;
            light.intensity = intensity;
            light.range = 8f;
            light.shadows = LightShadows.None;
        }

        /// <summary>Restyle — loads the prefab for the look and builds it; only the latest request counts.</summary>
        public void Show(Race race, BaseClass cls, Gender gender, int hair, int hairColor, int skin, System.Action<bool> shown = null)
        {
            // Each call takes a new number, and the callback compares it with the current one.
            ++_request;
            int request = _request;
            ModelLibrary.PlayerPrefab(race, cls, gender, prefab =>
            {
                // A destroyed preview or an outdated request is dropped, and shown is not called
                // for it.
                if (this == null || request != _request) return;
                bool loaded = Build(prefab, race, cls, gender, hair, hairColor, skin);
                shown?.Invoke(loaded);
            });
        }

        bool Build(GameObject prefab, Race race, BaseClass cls, Gender gender, int hair, int hairColor, int skin)
        {
            // The old figure is cleared before the prefab check, so a null prefab leaves the stage
            // empty and reports false.
            if (_model != null) Kill(_model);
            _held.Clear();
            _model = null;
            _animator = null;
            if (prefab == null) return false;

            _model = Object.Instantiate(prefab);
            // The look is applied before parenting, so the race scale multiplies the prefab's own
            // scale.
            CharacterLook.Apply(_model, race, gender, hair, hairColor, skin);

            foreach (var c in _model.GetComponentsInChildren<Collider>()) Kill(c);

            // The transform's local values are kept, and then the figure is set at the stage
            // centre with the current yaw.
            _model.transform.SetParent(transform, false);
            _model.transform.localPosition = Vector3.zero;
            _model.transform.localRotation = Quaternion.Euler(0f, _yaw, 0f);

            _animator = _model.GetComponentInChildren<Animator>();
            if (_animator != null)
            {
                // AlwaysAnimate keeps the figure moving regardless of visibility culling.
                _animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                int action = _animator.GetLayerIndex("Action");
                // GetLayerIndex gives -1 when the layer is missing, and the base layer 0 is never
                // muted.
                if (action > 0) _animator.SetLayerWeight(action, 0f);

                // Fighters get the warden sword and the armoured flag, and every other class gets
                // the stealth sword.
                bool armorsStance = cls == BaseClass.Fighter;
                HeldWeapons.Dress(_animator, _model.transform, armorsStance ? WeaponType.WardenSword : WeaponType.StealthSword, armorsStance,
                                  false, _held, null);
            }
            // The new figure follows the last SetVisible call.
            _model.SetActive(_visible);
            return true;
        }

        /// <summary>Turn the figure by the given degrees.</summary>
        public void Turn(float degrees)
        {
            // Mathf.Repeat wraps the yaw into 0 to 360. For example, 350 + 20 gives 10, and 10 -
            // 30 gives 340.
            _yaw = Mathf.Repeat(_yaw + degrees, 360f);
            if (_model != null) _model.transform.localRotation = Quaternion.Euler(0f, _yaw, 0f);
        }

        /// <summary>Face the figure front again.</summary>
        public void ResetTurn() => Turn(FrontYaw - _yaw);

        public void SetVisible(bool on)
        {
            _visible = on;
            // Turning the camera off also stops the texture from updating while the preview is
            // hidden.
            if (_cam != null) _cam.enabled = on;
            if (_model != null) _model.SetActive(on);
        }

        void OnDestroy()
        {
            if (Texture != null)
            {
                // The GPU memory is released before the texture object is destroyed.
                Texture.Release();
                Kill(Texture);
            }
        }

        static void Kill(Object o)
        {
            // Destroy is used during play, and DestroyImmediate when running outside play mode.
            if (Application.isPlaying) Destroy(o);
            else DestroyImmediate(o);
        }
    }

    /// <summary>
    /// Drag over the Image and the figure turns; deltas come off the pointer events themselves.
    /// </summary>
    public class CharacterPreviewDrag : MonoBehaviour, UnityEngine.EventSystems.IDragHandler
    {
        public CharacterPreview Preview;

        public void OnDrag(UnityEngine.EventSystems.PointerEventData e)
        {
            // This is the image's on-screen width. The floor of 1 keeps the division finite for a
            // zero-width rect.
            float width = Mathf.Max(1f, ((RectTransform)transform).rect.width * transform.lossyScale.x);
            // Dragging one full image width turns the figure 180°. On a 400-pixel image, a
            // 100-pixel drag to the right turns it by -45°.
            if (Preview != null) Preview.Turn(-e.delta.x / width * 180f);
        }
    }
}
