/*
 * Places and animates one networked unit's body. SetTarget turns each server position into a
 * sample in a small time-ordered buffer, and Update reads that buffer at NetClock.RenderTime, so
 * every unit trails the server by a fixed delay. For the local player, PredictTo moves a
 * prediction point at constant speed towards a target, and an error offset between the drawn point
 * and the sampled path decays once the prediction ends, so the body never jumps. LateUpdate then
 * turns the cube to the camera, or, after AttachModel, turns the model towards its movement and
 * feeds the animator. Colour, opacity, weapons, armour and distance hiding remember their choice,
 * so they apply whether they are set before or after the model arrives.
 */
using System;
using System.Collections.Generic;
using Game.Shared;
using UnityEngine;

namespace Game.Client
{
    /// <summary>
    /// Init must run first: Update does nothing until it sets _hasFrom.
    /// </summary>
    public class EntityView : MonoBehaviour
    {
        public Guid Id;
        public bool IsSelf;

        /// <summary>
        /// RefreshModelOffset uses it to drop the model back to the ground. SetTarget, PredictTo
        /// and SnapTo add the same 0.75 lift as a literal.
        /// </summary>
        private const float HalfHeight = 0.75f;

        // Body colour and alpha, re-applied whenever they change.
        private Color _color = Color.white;
        /// <summary>
        /// Handed to HeldWeapons.Dress on every dressing; this class never reads it itself.
        /// </summary>
        private readonly List<GameObject> _held = new List<GameObject>();
        private float _alpha = 1f;
        /// <summary>
        /// Each faded model renderer mapped to its original materials. An empty map means the model
        /// shows its originals.
        /// </summary>
        private readonly Dictionary<Renderer, Material[]> _modelSolid = new Dictionary<Renderer, Material[]>();
        /// <summary>The fade copies each renderer in _modelSolid wears, destroyed when it leaves the map.</summary>
        private readonly Dictionary<Renderer, Material[]> _modelFaded = new Dictionary<Renderer, Material[]>();

        private Vector3 _toPos;                         // current segment end (server anchor)
        private bool _hasFrom;                           // false until the first server sample lands
        /// <summary>
        /// Times strictly increase from index 0, the oldest sample, to _sCount - 1.
        /// </summary>
        private readonly double[] _sTime = new double[MaxSamples];   // sample buffer, server time
        private readonly Vector3[] _sPos = new Vector3[MaxSamples];  // parallel values
        /// <summary>
        /// When the buffer is full, AppendSample drops the oldest sample to make room.
        /// </summary>
        private const int MaxSamples = 12;
        private int _sCount;                             // samples held

        // Local player's prediction: constant speed towards _predictTarget.
        private bool _predicting;
        private Vector3 _predictTarget;   // ground + half height
        private Vector3 _predictPos;      // current prediction point
        private float _predictSpeed;      // metres per second

        // Offset between the drawn point and the sampled server path; it decays once the
        // prediction has ended so the drawn position never jumps.
        private const float ErrorDecayRate = 3f;
        /// <summary>
        /// Set every frame while predicting or holding the arrival point, then shrunk by
        /// ErrorDecayRate.
        /// </summary>
        private Vector3 _selfError;
        // Once the prediction reaches its target, the drawn player stands there while the
        // sampled server path keeps closing in on it.
        private bool _arrived;
        /// <summary>
        /// The point the body stands on while _arrived is set.
        /// </summary>
        private Vector3 _arrivedTarget;
        private float _arrivedSince;
        /// <summary>
        /// The last path-to-target distance. It starts at float.MaxValue, so the first held frame
        /// always counts as closing in.
        /// </summary>
        private float _arrivedDist;
        private const float ArrivalHoldSeconds = 0.75f;
        /// <summary>
        /// A path within 0.02 m of the arrival point counts as caught up.
        /// </summary>
        private const float ArrivalSettled = 0.02f;
        // Whether the server stream has shown the predicted heading, and the timers that end an
        // unconfirmed or stalled prediction.
        private bool _serverConfirmed;
        private float _predictStartTime;     // when the current prediction began (Time)
        private float _lastServerMoveTime;   // last server value that moved (Time)
        /// <summary>
        /// Compared against the dot product of two unit vectors, which is the cosine of the angle
        /// between them.
        /// </summary>
        private const float HeadingAgreeCos = 0.906f;
        private const float HeadingCheckMin = 0.2f;    // below this predicted length there is no heading signal
        private const float UnconfirmedTimeout = 0.8f; // never saw our direction
        private const float StalledTimeout = 0.4f;     // the stream is still but we expected it to move

        /// <summary>
        /// A changed value makes SetTarget snap instead of interpolating.
        /// </summary>
        private byte _warp;
        private bool _hasWarp;

        private const float ReconcileSnapDistance = 2.5f;

        private Transform _cam;
        private Renderer _renderer;
        private bool _dead;

        // When a model is attached it replaces the cube renderer and drives the animator;
        // the cube stays as the invisible anchor.
        private Transform _model;
        private Animator _animator;
        private bool _hasSpeed;      // the controller exposes the parameters we feed
        private bool _hasDead;
        private bool _hasSwingSpeed;
        private bool _hasMoveMul;

        private int _actionLayer;            // action layer index, 0 when the controller has none
        private string _restState;           // "Empty" with the layer, "Locomotion" without
        private bool _hasAttackState;
        private bool _hasCastState;
        private float _lenMelee;              // native clip lengths from the controller parameters
        private float _lenBow;
        private float _lenSpell;
        private float _walkNative;            // native stride speeds from the controller parameters
        private float _runNative;
        private bool _casting;
        private WeaponType _heldWeapon;        // the last weapon hung - attacks pick their style from it
        private bool _heldMagic;
        private bool _heldShield;
        private bool _heldDressed;
        private Vector3 _lastDrawn;   // last rendered body position
        private bool _hasLastDrawn;
        private float _facing;        // the body's eased heading, degrees about Y
        private bool _hasFacing;
        private const float TurnSpeed = 720f;   // degrees a second: the body turns, it does not cut
        private const float FacingDeadZone = 0.05f;   // drawn metres a second

        private Material _opaqueMaterial;   // the solid material
        private Material _fadeMaterial;     // its alpha-blended twin, built on demand
        private Transform _halo;
        private Renderer _haloRenderer;
        private static Shader _fadeShader;          // Resources/Shaders/FadeLit, shared by every view
        private static bool _fadeShaderSearched;

        // Speed range over which the stride scale blends from walk to run.
        private const float WalkThreshold = 0.7f;
        private const float RunThreshold = 1.4f;

        private bool _armorDressed;
        private bool _armored;
        private bool _far;

        public bool IsDead => _dead;
        public byte LastWarp => _warp;

        /// <summary>
        /// Makes a per-view unlit material, seeds the interpolation anchor at the current position,
        /// and adds the first sample.
        /// </summary>
        public void Init(Color color)
        {
            _renderer = GetComponent<Renderer>();
            if (_renderer != null)
            {
                var plain = UnlitMaterials.Create(color);   // falls back to the inspector material
                if (plain != null) { _renderer.material = plain; _opaqueMaterial = _renderer.material; }
            }
            SetColor(color);

            _cam = Camera.main != null ? Camera.main.transform : null;
            _toPos = _predictPos = transform.position;
            _hasFrom = true;
            _sCount = 0;
            // With one sample, SampleAt holds this position until server data arrives.
            PushSample(NetClock.Now, transform.position);
        }

        // The body colour, applied to the drawn material.
        public void SetColor(Color color)
        {
            // A repeat colour is skipped only once a renderer exists.
            if (_color == color && _renderer != null) return;
            _color = color;
            Apply();
        }

        public void SetDead(bool dead)
        {
            if (_dead == dead) return;
            _dead = dead;
            Apply();
            if (_animator != null && _hasDead) _animator.SetBool("Dead", dead);
            // Restarting Empty on the action layer cuts off an attack or cast that is still
            // playing when the unit dies.
            if (dead && _animator != null && _actionLayer > 0) _animator.Play("Empty", _actionLayer, 0f);
        }

        // Opaque uses the solid material; below one the view switches to its own
        // transparent material.
        public void SetOpacity(float alpha)
        {
            alpha = Mathf.Clamp01(alpha);
            // Repeated or near-equal values do no material work.
            if (Mathf.Approximately(_alpha, alpha)) return;
            _alpha = alpha;

            if (_renderer != null)
            {
                // Same 0.999 threshold as ApplyModelFade, so the cube and the model switch
                // together.
                bool transparent = _alpha < 0.999f;
                if (transparent && _fadeMaterial == null)
                    _fadeMaterial = UnlitMaterials.CreateTransparent(_color);

                var target = transparent ? _fadeMaterial : _opaqueMaterial;
                if (target != null && _renderer.sharedMaterial != target)
                {
                    _renderer.material = target;
                    // The engine may hand back a per-view clone; keep it so Apply() recolours
                    // the right instance.
                    if (transparent) _fadeMaterial = _renderer.material;
                    else _opaqueMaterial = _renderer.material;
                }
            }

            Apply();
            // Apply recolours the cube, and ApplyModelFade sets the model's alpha or restores its
            // originals.
            ApplyModelFade();
        }

        // Swaps every model renderer's materials for fading copies while below full opacity,
        // and restores the originals once opaque again.
        private void ApplyModelFade()
        {
            if (_model == null) return;
            // Back to opaque: the copies made by FadeCopy belong to this view, so they are
            // destroyed before the originals go back.
            if (_alpha >= 0.999f)
            {
                foreach (var kv in _modelSolid)
                {
                    foreach (var m in _modelFaded[kv.Key])
                        if (m != null) Destroy(m);
                    if (kv.Key == null) continue;
                    kv.Key.sharedMaterials = kv.Value;
                }
                _modelSolid.Clear();
                _modelFaded.Clear();
                return;
            }
            if (!_fadeShaderSearched)
            {
                // The search is static and runs once for all views. A missing shader stays missing
                // and the models never fade.
                _fadeShaderSearched = true;
                _fadeShader = Resources.Load<Shader>("Shaders/FadeLit") ?? Shader.Find("L2Clone/FadeLit");
                if (_fadeShader == null) Debug.LogError("[EntityView] FadeLit shader missing — models will not fade.");
            }
            if (_fadeShader == null) return;
            // Renderers destroyed since the last pass, such as replaced weapon pieces, compare
            // equal to null and are removed from the map, and their fade copies are destroyed.
            var dead = new List<Renderer>();
            foreach (var r in _modelSolid.Keys)
                if (r == null) dead.Add(r);
            foreach (var r in dead)
            {
                foreach (var m in _modelFaded[r])
                    if (m != null) Destroy(m);
                _modelFaded.Remove(r);
                _modelSolid.Remove(r);
            }
            // Renderers added after the first fade, such as a newly hung weapon, get copies on
            // this pass. Every renderer then receives the current alpha.
            foreach (var r in _model.GetComponentsInChildren<Renderer>(true))
            {
                if (!_modelSolid.ContainsKey(r))
                {
                    var original = r.sharedMaterials;
                    var faded = new Material[original.Length];
                    for (int i = 0; i < original.Length; i++) faded[i] = FadeCopy(original[i]);
                    _modelSolid[r] = original;
                    _modelFaded[r] = faded;
                    r.sharedMaterials = faded;   // instances: other views keep their own
                }
                foreach (var m in r.sharedMaterials)
                    if (m != null) m.SetFloat("_Alpha", _alpha);
            }
        }

        // An opaque source's texture and colour under the fade shader.
        private static Material FadeCopy(Material src)
        {
            // A null source still yields a fade material, white and untextured.
            var m = new Material(_fadeShader);
            if (src == null) return m;
            // Prefers the URP _BaseMap texture and falls back to mainTexture, carrying the tiling
            // and offset of whichever property exists.
            var tex = src.HasProperty("_BaseMap") ? src.GetTexture("_BaseMap") : src.mainTexture;
            if (tex != null)
            {
                m.SetTexture("_BaseMap", tex);
                string p = src.HasProperty("_BaseMap") ? "_BaseMap" : "_MainTex";
                if (src.HasProperty(p))
                {
                    m.SetTextureScale("_BaseMap", src.GetTextureScale(p));
                    m.SetTextureOffset("_BaseMap", src.GetTextureOffset(p));
                }
            }
            var c = src.HasProperty("_BaseColor") ? src.GetColor("_BaseColor")
                  : src.HasProperty("_Color") ? src.GetColor("_Color") : Color.white;
            // Alpha is forced to 1, so transparency comes only from the _Alpha value that
            // ApplyModelFade sets.
            c.a = 1f;
            m.SetColor("_BaseColor", c);
            return m;
        }

        // A transparent sphere around the unit in the given colour, created on demand.
        public void SetHalo(bool on, Color color)
        {
            // Turning off a halo that was never made creates nothing.
            if (!on && _halo == null) return;
            if (_halo == null)
            {
                var o = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                o.name = "Halo";
                o.transform.SetParent(transform, false);
                o.transform.localPosition = Vector3.zero;
                o.transform.localScale = Vector3.one * 1.5f;
                var col = o.GetComponent<Collider>();
                // The sphere's collider is removed, so the halo adds nothing to collisions or
                // picking.
                if (col != null) Destroy(col);
                _haloRenderer = o.GetComponent<Renderer>();
                var mat = UnlitMaterials.CreateTransparent(color);
                if (mat != null && _haloRenderer != null) _haloRenderer.material = mat;
                _halo = o.transform;
            }
            // Recoloured on every call, so one halo serves any colour.
            if (_haloRenderer != null) { UnlitMaterials.SetColor(_haloRenderer.material, color); _haloRenderer.enabled = on; }
            _halo.gameObject.SetActive(on);
        }

        private void Apply()
        {
            if (_renderer == null || _renderer.material == null) return;
            // Dead units draw at 30%: (1, 0.5, 0) becomes (0.3, 0.15, 0). Alpha is set afterwards,
            // so dimming never fades the unit.
            var c = _dead ? _color * 0.3f : _color;
            c.a = _alpha;
            UnlitMaterials.SetColor(_renderer.material, c);
        }

        // A new server position. A changed warp marker snaps; otherwise the position becomes
        // a sample on the delayed server path.
        public void SetTarget(Vector3 groundPos, byte warp, double serverTime)
        {
            // The first call only records the marker; later changes snap.
            if (_hasWarp && warp != _warp)
            {
                _warp = warp;
                SnapTo(groundPos, serverTime);
                return;
            }
            _warp = warp;
            _hasWarp = true;
            var to = groundPos + Vector3.up * HalfHeight;

            // Has the server followed the predicted heading? A confirmed prediction that the
            // stream then contradicts, or one too far from the server, ends.
            if (_predicting && IsSelf)
            {
                bool hadWrongStable = false;
                // Both directions are flattened, so height changes never count as heading.
                var toward = to - _toPos; toward.y = 0f;
                var heading = _predictTarget - _toPos; heading.y = 0f;
                // Any horizontal move of the server anchor restarts the stall timer that
                // ServerSilent checks.
                if (_hasFrom && toward.sqrMagnitude > 1e-6f)
                {
                    _lastServerMoveTime = Time.time;
                    // With under 0.2 m left to predict, the direction is too short to compare.
                    if (heading.sqrMagnitude > HeadingCheckMin * HeadingCheckMin)
                    {
                        if (Vector3.Dot(toward.normalized, heading.normalized) >= HeadingAgreeCos)
                            _serverConfirmed = true;
                        else if (_serverConfirmed)
                            hadWrongStable = true;
                    }
                }
                // Ends the prediction when a confirmed heading is contradicted, or when the server
                // is more than ReconcileSnapDistance (2.5 m) from the prediction point.
                if (hadWrongStable || (to - _predictPos).sqrMagnitude > ReconcileSnapDistance * ReconcileSnapDistance)
                {
                    EndPrediction();
                }
            }

            // Nothing changed: keep the current segment running.
            if (_hasFrom && (to - _toPos).sqrMagnitude < 0.0001f) return;

            // A jump too large to interpolate snaps.
            if (_hasFrom && (to - _toPos).sqrMagnitude > 25f)
            {
                // More than 5 m (25 = 5²) from the last anchor.
                SnapTo(groundPos, serverTime);
                return;
            }

            _toPos = to;
            _hasFrom = true;
            // Changes under 0.01 m returned early above, so only real moves become samples.
            PushSample(serverTime, to);
        }

        // Keeps the buffer ordered and distinct: a sample no newer than the last replaces it.
        private void PushSample(double time, Vector3 pos)
        {
            // A sample more than 1 s older than the newest means the clock restarted, so the
            // buffer is cleared.
            if (_sCount > 0 && time < _sTime[_sCount - 1] - 1.0) _sCount = 0;   // clock reset
            if (_sCount > 0)
            {
                double last = _sTime[_sCount - 1];
                if (time <= last)
                {
                    // Equal or older times overwrite the newest value, which keeps times strictly
                    // increasing.
                    _sPos[_sCount - 1] = pos;
                    return;
                }
                // A long gap: hold the previous position until just before the new sample,
                // so the segment is not stretched over the whole gap.
                if (time - last > 0.15f)
                    AppendSample(time - 0.1f, _sPos[_sCount - 1]);
            }
            // For a gap with the last sample at 10.0 and a new one at 10.5, a hold at 10.4 is
            // added first, so the move is drawn over 0.1 s rather than 0.5 s.
            AppendSample(time, pos);
        }

        private void AppendSample(double time, Vector3 pos)
        {
            if (_sCount == MaxSamples) DropOldestSample();
            _sTime[_sCount] = time;
            _sPos[_sCount] = pos;
            _sCount++;
        }

        private void DropOldestSample()
        {
            // Shifts both arrays down one slot. Callers only drop when at least one sample is
            // held.
            Array.Copy(_sTime, 1, _sTime, 0, _sCount - 1);
            Array.Copy(_sPos, 1, _sPos, 0, _sCount - 1);
            _sCount--;
        }

        // Server path at the given time: held before the first sample and after the last,
        // linear between samples. Samples the probe has passed are dropped.
        private Vector3 SampleAt(double time)
        {
            // With no samples the body stays where it is.
            if (_sCount == 0) return transform.position;
            while (_sCount >= 2 && _sTime[1] <= time) DropOldestSample();
            // After the drop loop, only a single sample or a time before the first one remains
            // held.
            if (_sCount == 1 || time <= _sTime[0]) return _sPos[0];
            // Here _sTime[0] < time < _sTime[1], and times strictly increase, so t lies between 0
            // and 1 and the division is never by zero. Samples at 10.0 and 10.1 read at 10.05 give
            // t = 0.5.
            float t = (float)((time - _sTime[0]) / (_sTime[1] - _sTime[0]));
            return Vector3.Lerp(_sPos[0], _sPos[1], t);
        }

        public bool IsPredicting => _predicting;

        public void PredictTo(Vector3 groundTarget, float speed)
        {
            _predictTarget = groundTarget + Vector3.up * HalfHeight;
            _predictSpeed = speed;
            // Starts from the drawn position, not the path, so a new prediction never jumps.
            _predictPos = transform.position;
            _predicting = true;
            _arrived = false;
            _serverConfirmed = false;   // the new heading has not yet shown itself in the stream
            // Both timers start now, so ServerSilent measures from this call.
            _predictStartTime = _lastServerMoveTime = Time.time;
        }

        // Changes the speed of a running prediction; zero ends it.
        public void SetPredictSpeed(float speed)
        {
            if (!_predicting) return;
            // Zero or negative speed ends the prediction rather than freezing it.
            if (speed <= 0f) { EndPrediction(); return; }
            _predictSpeed = speed;
        }

        // Until confirmed, a prediction times out from its start; once confirmed, from the
        // last server value that moved.
        private bool ServerSilent() => _serverConfirmed
            ? Time.time - _lastServerMoveTime > StalledTimeout
            : Time.time - _predictStartTime > UnconfirmedTimeout;

        public void CancelPrediction() => EndPrediction();

        private void EndPrediction()
        {
            // _predictPos and _selfError are left as they are, so Update continues the decay from
            // the last drawn point.
            _predicting = false;
            _arrived = false;
        }

        // Re-anchors to the position and forgets the old samples, so the view pops instead of sliding.
        public void SnapTo(Vector3 groundPos)
        {
            SnapTo(groundPos, NetClock.Now);
        }

        /// <summary>
        /// Clears prediction, arrival and error state. The buffer restarts with one sample, so
        /// SampleAt holds the new point.
        /// </summary>
        private void SnapTo(Vector3 groundPos, double serverTime)
        {
            var to = groundPos + Vector3.up * HalfHeight;
            _toPos = _predictPos = to;
            _hasFrom = true;
            _sCount = 0;
            PushSample(serverTime, to);
            _predicting = false;
            _arrived = false;
            _selfError = Vector3.zero;
            transform.position = to;
        }

        private void Update()
        {
            if (!_hasFrom) return;
            // Reading the path also drops the samples that render time has passed.
            Vector3 path = SampleAt(NetClock.RenderTime);
            // Remote units draw the sampled path directly; the rest of Update is local-player
            // only.
            if (!IsSelf) { transform.position = path; return; }

            // Checked before stepping, so a silent server ends the prediction this frame.
            if (_predicting && ServerSilent()) EndPrediction();
            if (_predicting)
            {
                // At speed 5 and dt 0.02 the budget is 0.1 m. A remaining gap of 0.1 m or less
                // lands exactly on the target and switches to arrival.
                float budget = _predictSpeed * Time.deltaTime;
                var gap = _predictTarget - _predictPos;
                if (gap.sqrMagnitude <= budget * budget)
                {
                    _predictPos = _predictTarget;
                    EndPrediction();
                    _arrived = true;
                    _arrivedTarget = _predictTarget;
                    _arrivedSince = Time.time;
                    _arrivedDist = float.MaxValue;
                }
                else
                {
                    _predictPos += gap.normalized * budget;
                }
                // Recorded every frame, so when the prediction ends the decay starts from the
                // actual drawn offset.
                _selfError = _predictPos - path;
                transform.position = _predictPos;
                return;
            }

            if (_arrived)
            {
                // Stand on the target while the sampled path keeps closing in on it.
                float remaining = (_arrivedTarget - path).magnitude;
                // Holds only while the path is still more than 0.02 m away and not receding, for
                // under 0.75 s, and while the server is not silent.
                if (remaining > ArrivalSettled && remaining <= _arrivedDist + 0.001f
                    && Time.time - _arrivedSince < ArrivalHoldSeconds && !ServerSilent())
                {
                    _arrivedDist = remaining;
                    _selfError = _arrivedTarget - path;
                    transform.position = _arrivedTarget;
                    return;
                }
                _arrived = false;   // the gap stopped closing: anchor to the path
            }
            // Shrinks by e^(-3·dt) each frame. After 1 s about 5% of the offset is left, whatever
            // the frame rate.
            _selfError *= Mathf.Exp(-ErrorDecayRate * Time.deltaTime);
            // Offsets under 1 mm are zeroed, so the body settles exactly on the path.
            if (_selfError.sqrMagnitude < 1e-6f) _selfError = Vector3.zero;
            transform.position = path + _selfError;
        }

        // Without a model the cube faces the camera; with one the model is driven from the
        // position drawn this frame.
        private void LateUpdate()
        {
            if (_model == null)
            {
                if (_cam == null && Camera.main != null) _cam = Camera.main.transform;
                // The cube is billboarded to the camera, found late if it did not exist at Init.
                if (_cam != null) transform.rotation = _cam.rotation;
                return;
            }
            DriveModel();
        }

        // Turns the body towards its movement at a limited rate and feeds the animator the
        // drawn speed and stride scale.
        private void DriveModel()
        {
            var pos = transform.position;
            // A floor on dt avoids dividing by zero on a zero-length frame.
            float dt = Mathf.Max(Time.deltaTime, 0.0001f);
            // The first frame after attachment counts as still.
            var moved = _hasLastDrawn ? pos - _lastDrawn : Vector3.zero;
            _lastDrawn = pos;
            _hasLastDrawn = true;
            moved.y = 0f;
            float speed = moved.magnitude / dt;
            float step = TurnSpeed * dt;
            // Below 0.05 m/s the last facing is kept, so a nearly still body does not spin on
            // jitter.
            if (speed > FacingDeadZone)
            {
                // 0° faces +Z and 90° faces +X, so moving along +X gives 90.
                float target = Mathf.Atan2(moved.x, moved.z) * Mathf.Rad2Deg;
                // The first heading is taken at once. After that, 720 × dt degrees per frame:
                // 14.4° at dt 0.02.
                _facing = _hasFacing ? Mathf.MoveTowardsAngle(_facing, target, step) : target;
                _hasFacing = true;
            }
            transform.rotation = Quaternion.Euler(0f, _facing, 0f);

            if (_animator == null) return;
            // Damped over 0.1 s so the blend does not flicker.
            if (_hasSpeed) _animator.SetFloat("Speed", speed, 0.1f, dt);
            if (_actionLayer > 0) UpdateActionWeight();
            // Stride scale: drawn speed over the model's native walk/run speed, from the
            // walk threshold upwards.
            if (_hasMoveMul)
            {
                float mul = 1f;
                // Native stride speeds are scaled by the model's world height scale.
                float heightScale = _model.lossyScale.y;
                if (speed > FacingDeadZone && _runNative > 0.01f && _walkNative > 0.01f && heightScale > 0.0001f)
                {
                    // Speed 1.05 gives t 0.5, so native is the midpoint of walk and run. mul is
                    // speed over native, clamped to 0.6–2. Below 0.7 m/s it stays 1.
                    float t = Mathf.InverseLerp(WalkThreshold, RunThreshold, speed);
                    float native = Mathf.Lerp(_walkNative, _runNative, t) * heightScale;
                    if (speed >= WalkThreshold)
                        mul = Mathf.Clamp(speed / native, 0.6f, 2f);
                }
                _animator.SetFloat("MoveMul", mul);
            }
        }

        // The model becomes the visual and the anchor's own renderer steps back. Weapons and
        // armour chosen before the model arrived are applied now.
        public void AttachModel(GameObject model)
        {
            if (model == null) return;
            _model = model.transform;
            // Parenting keeps local values, and the rotation is reset so DriveModel's turn on the
            // anchor is the only turn.
            _model.SetParent(transform, false);
            _model.localRotation = Quaternion.identity;
            RefreshModelOffset();
            // The model's colliders are removed; picking and collision stay with the anchor.
            foreach (var col in model.GetComponentsInChildren<Collider>()) Destroy(col);
            // The cube stops drawing but remains the positioned, rotated anchor.
            if (_renderer != null) _renderer.enabled = false;

            _animator = model.GetComponentInChildren<Animator>();
            if (_animator != null)
            {
                // Parameters are found by name. Absent ones leave their flag false or length zero,
                // and the setters skip them.
                foreach (var param in _animator.parameters)
                    switch (param.name)
                    {
                        case "Speed": _hasSpeed = true; break;
                        case "Dead": _hasDead = true; break;
                        case "SwingSpeed": _hasSwingSpeed = true; break;
                        case "MoveMul": _hasMoveMul = true; break;
                        case "LenMelee": _lenMelee = param.defaultFloat; break;
                        case "LenBow": _lenBow = param.defaultFloat; break;
                        case "LenSpell": _lenSpell = param.defaultFloat; break;
                        case "NativeWalk": _walkNative = param.defaultFloat; break;
                        case "NativeRun": _runNative = param.defaultFloat; break;
                    }
                // GetLayerIndex returns -1 when no Action layer exists; the clamp turns that into
                // 0, so actions then play on the base layer.
                _actionLayer = Mathf.Max(0, _animator.GetLayerIndex("Action"));
                _restState = _actionLayer > 0 ? "Empty" : "Locomotion";
                _hasAttackState = _animator.HasState(_actionLayer, Animator.StringToHash("Attack"));
                _hasCastState = _animator.HasState(_actionLayer, Animator.StringToHash("Casting"));
                if (_hasDead) _animator.SetBool("Dead", _dead);
                // Off screen, the animator keeps its state but stops writing bone transforms.
                _animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
            }

            // Weapon and armour choices made in cube mode are applied now.
            if (_heldDressed && _animator != null)
                HeldWeapons.Dress(_animator, _model, _heldWeapon, _heldMagic, _heldShield, _held, OnWeaponHung);
            if (_armorDressed)
                CharacterLook.Dress(_model.gameObject, _armored);
            // The new renderers pick up the current opacity and the far state.
            ApplyModelFade();
            ApplyFar();
        }

        private void OnWeaponHung()
        {
            // Unity's == reports a destroyed view as null, so a late load callback does nothing.
            if (this == null) return;   // the view can be gone while a weapon is still loading
            ApplyModelFade();
            if (_far) ApplyFar();
        }

        // Called after the local player's scale is applied, so the feet stay on the ground.
        public void RefreshModelOffset()
        {
            if (_model == null) return;
            // At scale y 2 the model sits at -0.375 local, which the parent's scale turns into
            // 0.75 world units down.
            float s = Mathf.Max(0.01f, transform.localScale.y);
            _model.localPosition = new Vector3(0f, -HalfHeight / s, 0f);
        }

        // Plays the attack on the action layer, sped to the swing period. The held weapon
        // picks the clip; a missing clip falls back to Attack.
        public void PlayAttack(float swing)
        {
            // Ignored without an animator or Attack state, when dead, or for a non-positive swing
            // period.
            if (_animator == null || !_hasAttackState || _dead || swing <= 0f) return;
            int style = HeldWeapons.StyleFor(_heldWeapon, _heldMagic);
            string wanted = style == 2 ? "AttackSpell" : style == 1 ? "AttackBow" : "Attack";
            if (!_animator.HasState(_actionLayer, Animator.StringToHash(wanted))) wanted = "Attack";
            float len = style == 2 ? _lenSpell : style == 1 ? _lenBow : _lenMelee;
            if (_hasSwingSpeed)
                _animator.SetFloat("SwingSpeed", len > 0.01f ? Mathf.Clamp(len * 0.95f / swing, 1f, 4f) : 1f);
            // An attack replaces any casting loop, so the flag is cleared to let SetCasting start
            // it again.
            _casting = false;
            // Full weight immediately, so the first frame of the attack already shows.
            if (_actionLayer > 0) _animator.SetLayerWeight(_actionLayer, 1f);
            _animator.Play(wanted, _actionLayer, 0f);
        }

        // Full weight while an action state plays, zero in Empty, blended across transitions.
        private void UpdateActionWeight()
        {
            int empty = Animator.StringToHash("Empty");
            bool atEmpty = _animator.GetCurrentAnimatorStateInfo(_actionLayer).shortNameHash == empty;
            float weight;
            if (_animator.IsInTransition(_actionLayer))
            {
                float t = Mathf.Clamp01(_animator.GetAnimatorTransitionInfo(_actionLayer).normalizedTime);
                // Blending towards Empty gives 1 − t; blending out of Empty gives t; between two
                // action states the weight stays 1.
                weight = _animator.GetNextAnimatorStateInfo(_actionLayer).shortNameHash == empty ? 1f - t : atEmpty ? t : 1f;
            }
            else
            {
                weight = atEmpty ? 0f : 1f;
            }
            _animator.SetLayerWeight(_actionLayer, weight);
        }

        public WeaponType HeldWeapon => _heldWeapon;

        // Hangs the worn weapon on the model. Unchanged calls do nothing; without an animator
        // the choice waits for AttachModel.
        public void SetWeapons(WeaponType weapon, bool magic, bool shield)
        {
            // Repeats are skipped only after the first dressing.
            if (_heldDressed && weapon == _heldWeapon && magic == _heldMagic && shield == _heldShield) return;
            _heldWeapon = weapon;
            _heldMagic = magic;
            _heldShield = shield;
            _heldDressed = true;
            // Choices made before AttachModel are kept and applied there.
            if (_animator == null) return;   // cube-mode view: dressed by AttachModel when the model lands
            HeldWeapons.Dress(_animator, _model, weapon, magic, shield, _held, OnWeaponHung);
            ApplyModelFade();
            if (_far) ApplyFar();
        }

        // Applies the worn body; unchanged calls do nothing.
        public void SetArmor(bool armored)
        {
            // Armour waits for the model like weapons do; a repeat is skipped once dressed.
            if (_armorDressed && armored == _armored) return;
            _armored = armored;
            _armorDressed = true;
            if (_model == null) return;   // dressed by AttachModel when the model lands
            CharacterLook.Dress(_model.gameObject, armored);
            ApplyModelFade();
            if (_far) ApplyFar();
        }

        public bool Far => _far;

        // Far units keep updating but are not drawn.
        public void SetFar(bool far)
        {
            // Only a change touches the renderers.
            if (far == _far) return;
            _far = far;
            ApplyFar();
        }

        private void ApplyFar()
        {
            // In cube mode the cube alone is hidden. AttachModel has already disabled it.
            if (_model == null)
            {
                if (_renderer != null) _renderer.enabled = !_far;
                return;
            }
            // Includes inactive renderers, so hidden parts stay hidden if they are activated
            // later.
            foreach (var r in _model.GetComponentsInChildren<Renderer>(true)) r.enabled = !_far;
        }

        // Continuous casting loop on the action layer.
        public void SetCasting(bool casting)
        {
            // Stopping only cross-fades to rest when Casting is the current state, so an attack
            // that replaced it is not cut short.
            if (_animator == null || !_hasCastState || _dead || casting == _casting) return;
            _casting = casting;
            if (casting)
                _animator.CrossFadeInFixedTime("Casting", 0.1f, _actionLayer);
            else if (_animator.GetCurrentAnimatorStateInfo(_actionLayer).IsName("Casting"))
                _animator.CrossFadeInFixedTime(_restState, 0.15f, _actionLayer);
        }
    }
}
