/*
 * Stand-in for the Unity engine: animation, audio and particles, none of which plays. Animators
 * keep the parameters and states they are set to, audio sources record the clip they were told to
 * play, and particle systems count what is emitted for as long as it lives.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Animator keeps parameters, layer weights and the last state played on each layer,
    /// AudioSource times playback from Time.timeAsDouble, and ParticleSystem drops emitted
    /// particles against a clock that only Tick, while playing, and Simulate advance.
    /// </summary>
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
        LeftToes, RightToes, LeftEye, RightEye, Jaw,
        LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal, LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
        LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal,
        RightThumbProximal = 39, RightThumbIntermediate, RightThumbDistal, RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
        RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal,
    }

    public sealed class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        internal int Hash;
        internal float Time;
        public int shortNameHash => Hash;
        public int fullPathHash => Hash;
        public float normalizedTime => Time;
        public bool IsName(string name) => Hash == Animator.StringToHash(name);
    }

    public struct AnimatorTransitionInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>An animator with no controller: it keeps what it is set to and plays nothing.</summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<int, float> _weights = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _states = new Dictionary<int, int>();

        /// <summary>
        /// isHuman is always false and GetBoneTransform always gives null here, unlike Unity, where
        /// a humanoid rig reports true and returns its bone transforms.
        /// </summary>
        public bool isHuman => false;
        public AnimatorCullingMode cullingMode { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
        public string[] Layers { get; set; } = { "Base Layer" };

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                return h;
            }
        }

        public Transform GetBoneTransform(HumanBodyBones bone) => null;
        public int GetLayerIndex(string layer) => Array.IndexOf(Layers, layer);
        public bool HasState(int layer, int stateHash) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { Hash = _states.TryGetValue(layer, out var h) ? h : 0 };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => default;
        public bool IsInTransition(int layer) => false;
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer) => default;
        public void SetLayerWeight(int layer, float weight) => _weights[layer] = weight;
        public float GetLayerWeight(int layer) => _weights.TryGetValue(layer, out var w) ? w : layer == 0 ? 1f : 0f;
        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => _floats[name] = value;
        /// <summary>
        /// The damped overload ignores dampTime and deltaTime and sets the value at once, unlike
        /// Unity, which moves the parameter toward it over time.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        /// <summary>
        /// The trigger is stored as a bool and stays true until SetBool clears it, since no
        /// transition here consumes it as Unity's do.
        /// </summary>
        public void SetTrigger(string name) => _bools[name] = true;
        /// <summary>
        /// The state switches at once and normalizedTime is dropped, so GetCurrentAnimatorStateInfo
        /// always reports normalizedTime 0; CrossFadeInFixedTime likewise switches with no
        /// transition.
        /// </summary>
        public void Play(string state, int layer, float normalizedTime) => _states[Math.Max(layer, 0)] = StringToHash(state);
        public void Play(string state) => Play(state, 0, 0f);
        public void CrossFadeInFixedTime(string state, float duration, int layer) => _states[Math.Max(layer, 0)] = StringToHash(state);
        public void CrossFadeInFixedTime(string state, float duration) => CrossFadeInFixedTime(state, duration, 0);
        public void Update(float deltaTime) { }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    /// <summary>Records the clip it plays; it is playing until stopped or the clip's length has passed.</summary>
    public sealed class AudioSource : Behaviour
    {
        private double _until = -1;
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float panStereo { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public int PlayCount { get; private set; }
        public bool isPlaying => clip != null && (loop ? _until >= 0 : Time.timeAsDouble < _until);

        /// <summary>
        /// No sound is made: Play counts the call and sets an end time of length divided by
        /// |pitch|, with |pitch| floored at 0.01, so a 2 s clip at pitch 2 reports isPlaying for 1
        /// s.
        /// </summary>
        public void Play()
        {
            if (clip == null) return;
            PlayCount++;
            _until = Time.timeAsDouble + clip.length / Math.Max(0.01f, Math.Abs(pitch));
        }

        public void Stop() => _until = -1;
    }

    public sealed class AnimationCurve
    {
        public readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));

        /// <summary>
        /// Keys are joined by straight lines and tangents play no part, unlike Unity's spline
        /// evaluation; with keys (0,0) and (2,4), t=1 gives 2.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
            return keys[^1].value;
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public sealed class Gradient
    {
        public GradientColorKey[] colorKeys { get; private set; } = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys { get; private set; } = new GradientAlphaKey[0];
        public void SetKeys(GradientColorKey[] colors, GradientAlphaKey[] alphas) { colorKeys = colors; alphaKeys = alphas; }
    }

    public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSortMode { None, Distance, OldestInFront, YoungestInFront }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public float velocityScale { get; set; }
        public float lengthScale { get; set; } = 2f;
        public ParticleSystemSortMode sortMode { get; set; }
    }

    /// <summary>
    /// Particles are not drawn: each emitted one is kept with its colour until its lifetime has
    /// passed on the system's clock, which runs while the system plays and under Simulate.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        private readonly List<(float Born, float Life, Color32 Color)> _live = new List<(float, float, Color32)>();
        private float _clock;
        private bool _playing = true;

        internal bool Loop = true, PlayOnAwakeFlag = true, EmissionOn = true, ShapeOn = true, ColorOn, SizeOn, LimitOn;
        internal float Duration = 5f, StartSpeed = 5f, Gravity, Drag;
        internal int MaxParticles = 1000;
        internal ParticleSystemSimulationSpace Space;
        internal MinMaxGradient ColorOverLifetime;
        internal MinMaxCurve SizeOverLifetime;
        internal bool DragBySize = true, DragByVelocity = true;

        public bool isPlaying => _playing;
        public bool isStopped => !_playing;
        public int particleCount { get { Expire(); return _live.Count; } }
        /// <summary>The colours of the live particles.</summary>
        public IEnumerable<Color32> LiveColors { get { Expire(); return _live.Select(p => p.Color); } }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(this);
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime => new LimitVelocityOverLifetimeModule(this);

        /// <summary>
        /// Play only lets the clock run: nothing is emitted from the emission settings as Unity
        /// does, so particles come only from Emit.
        /// </summary>
        public void Play() => _playing = true;
        public void Play(bool withChildren) => Play();
        public void Stop(bool withChildren, ParticleSystemStopBehavior behavior)
        {
            _playing = false;
            if (behavior == ParticleSystemStopBehavior.StopEmittingAndClear) _live.Clear();
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Clear() => _live.Clear();

        /// <summary>
        /// Position, velocity and size in EmitParams are ignored; only lifetime and colour are
        /// kept.
        /// </summary>
        public void Emit(EmitParams p, int count)
        {
            for (int i = 0; i < count && _live.Count < MaxParticles; i++)
                _live.Add((_clock, p.startLifetime, p.startColor));
        }

        /// <summary>Advances the system's clock; restart starts it from nothing.</summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            if (restart) { _live.Clear(); _clock = 0f; }
            _clock += t;
            Expire();
        }
        public void Simulate(float t) => Simulate(t, true, true, true);

        internal void Tick(float dt)
        {
            if (_playing) _clock += dt;
        }

        private void Expire() => _live.RemoveAll(p => _clock - p.Born >= p.Life);

        /// <summary>
        /// Instantiate of any tree that holds a ParticleSystem throws here, unlike Unity, which
        /// copies it.
        /// </summary>
        internal override Component CloneComponent() => throw new NotSupportedException("particle systems are not copied");

        public struct EmitParams
        {
            public bool applyShapeToPosition;
            public Vector3 position;
            public Vector3 velocity;
            public float startSize;
            public float startLifetime;
            public Color32 startColor;
        }

        public struct MinMaxCurve
        {
            public float constant;
            public float curveMultiplier;
            public AnimationCurve curve;
            public MinMaxCurve(float constant) { this.constant = constant; curveMultiplier = 0f; curve = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { constant = 0f; curveMultiplier = multiplier; this.curve = curve; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Gradient gradient;
            public Color color;
            public MinMaxGradient(Gradient gradient) { this.gradient = gradient; color = Color.white; }
            public MinMaxGradient(Color color) { gradient = null; this.color = color; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public bool loop { get => _ps.Loop; set => _ps.Loop = value; }
            public float duration { get => _ps.Duration; set => _ps.Duration = value; }
            public bool playOnAwake { get => _ps.PlayOnAwakeFlag; set => _ps.PlayOnAwakeFlag = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => _ps.Space; set => _ps.Space = value; }
            public int maxParticles { get => _ps.MaxParticles; set => _ps.MaxParticles = value; }
            /// <summary>
            /// Setting a MinMaxCurve keeps only its constant, so a curve given here is lost, unlike
            /// Unity, which keeps it.
            /// </summary>
            public MinMaxCurve startSpeed { get => _ps.StartSpeed; set => _ps.StartSpeed = value.constant; }
            public MinMaxCurve gravityModifier { get => _ps.Gravity; set => _ps.Gravity = value.constant; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _ps;
            internal EmissionModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get => _ps.EmissionOn; set => _ps.EmissionOn = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _ps;
            internal ShapeModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get => _ps.ShapeOn; set => _ps.ShapeOn = value; }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem _ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get => _ps.ColorOn; set => _ps.ColorOn = value; }
            public MinMaxGradient color { get => _ps.ColorOverLifetime; set => _ps.ColorOverLifetime = value; }
        }

        public struct SizeOverLifetimeModule
        {
            private readonly ParticleSystem _ps;
            internal SizeOverLifetimeModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get => _ps.SizeOn; set => _ps.SizeOn = value; }
            public MinMaxCurve size { get => _ps.SizeOverLifetime; set => _ps.SizeOverLifetime = value; }
        }

        public struct LimitVelocityOverLifetimeModule
        {
            private readonly ParticleSystem _ps;
            internal LimitVelocityOverLifetimeModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get => _ps.LimitOn; set => _ps.LimitOn = value; }
            public MinMaxCurve drag { get => _ps.Drag; set => _ps.Drag = value.constant; }
            public bool multiplyDragByParticleSize { get => _ps.DragBySize; set => _ps.DragBySize = value; }
            public bool multiplyDragByParticleVelocity { get => _ps.DragByVelocity; set => _ps.DragByVelocity = value; }
        }
    }
}
