/*
 * Turns combat events into short particle bursts drawn by three shared world-space particle
 * systems that never emit on their own and show only particles placed through Dot. Play derives a
 * landing and a tint from the event's outcome and skill, then lands on the target at once, draws a
 * beam or slash and lands, or starts a flight in a fixed pool. Step advances a private clock,
 * trails missiles and lands flights whose arrival time has passed, looking the target up again so
 * the burst follows a moving view. Init must run before any effect, and the preview methods drive
 * the same paths with a caller-supplied time step.
 */
using System;
using UnityEngine;
using Game.Shared;

namespace Game.Client
{
    /// <summary>
    /// Plays particle effects for combat events: casts are a handful of
    /// particles, an arrow is a thin streak that reaches the target when it
    /// lands, and every outcome ends somewhere.
    /// </summary>
    /// <remarks>
    /// Positions are measured from the feet: a view's transform sits
    /// <see cref="RootLift"/> above its feet, and the chest is
    /// <see cref="ChestHeight"/> above the feet.
    /// </remarks>
    public class FxPlayer : MonoBehaviour
    {
        /// <summary>
        /// Used to resolve attacker and target ids to views, both when an event arrives and again
        /// when a flight lands; while it is null, Play draws nothing.
        /// </summary>
        public EntityManager Entities;

        /// <summary>
        /// One slot of the flight pool; a slot is reused once Live is false, and every field is
        /// rewritten when Launch claims it.
        /// </summary>
        private struct Flight
        {
            public bool Live;
            public Guid Target;                 // the view that receives it
            public Vector3 From, To;
            /// <summary>
            /// Times on the private _now clock, not Unity's time: Arrive is Start plus the flight
            /// duration, and NextTrail is when the next trail dot is due.
            /// </summary>
            public float Start, Arrive, NextTrail;
            public Landing Landing;
            public Color Tint;
            public bool Arrow;
            /// <summary>
            /// Multiplies missile head and trail dot sizes; 1 for skill missiles and BasicArrowSize
            /// for basic bow shots.
            /// </summary>
            public float Size;
        }

        // Where an outcome IS, and what colour saying so.
        private enum Landing : byte
        {
            /// <summary>
            /// LandAt has no case for None, so a None landing plays nothing.
            /// </summary>
            None,
            Impact,         // a hard knock
            ImpactCrit,
            ImpactDim,      // a weakened hit
            Heal,
            Mana,
            Aura,           // a buff landed — around the target
            Debuff,         // a debuff landed — falling around the target
        }

        /// <summary>
        /// MaxFlights long; every loop over it runs to MaxFlights.
        /// </summary>
        private readonly Flight[] _flights = new Flight[MaxFlights];

        /// Height of a view's transform above its feet.
        private const float RootLift = 0.75f;

        /// Chest height above the FEET, not above transform.position.
        private const float ChestHeight = 0.9f;

        /// Size of the basic-attack arrow, also used as a spread radius.
        private const float BasicArrowSize = 0.45f;

        /// Number of flights that can be in the air at once.
        private const int MaxFlights = 64;

        private ParticleSystem _dots;
        private ParticleSystem _sparks;
        private ParticleSystem _streaks;
        /// <summary>
        /// One emit-parameter value reused for every particle; Dot overwrites every field it uses
        /// before each Emit.
        /// </summary>
        private ParticleSystem.EmitParams _p;
        private Material _material;
        /// <summary>
        /// Seconds accumulated only by Step; flight times are compared against this, so flights
        /// advance only while Update or PreviewAdvance runs.
        /// </summary>
        private float _now;
        /// <summary>
        /// Set before the shader check, so a failed start is not retried by later Init calls.
        /// </summary>
        private bool _ready;

        private static readonly Color MagicTint    = new Color(0.65f, 0.45f, 1f);
        private static readonly Color PhysicalTint = new Color(1f, 0.78f, 0.45f);
        private static readonly Color ArrowTint    = new Color(1f, 0.95f, 0.75f);
        private static readonly Color HealTint     = new Color(0.4f, 1f, 0.5f);
        private static readonly Color ManaTint     = new Color(0.35f, 0.6f, 1f);
        private static readonly Color BuffTint     = new Color(1f, 0.85f, 0.35f);
        private static readonly Color DebuffTint   = new Color(0.6f, 0.25f, 0.85f);
        private static readonly Color FailTint     = new Color(0.55f, 0.5f, 0.6f);
        private static readonly Color PillarTint   = new Color(1f, 0.93f, 0.6f);

        /// <summary>
        /// Init is public and guarded by _ready, so a tool can call it before Awake and Awake then
        /// does nothing.
        /// </summary>
        private void Awake() => Init();

        public void Init()
        {
            if (_ready) return;
            _ready = true;

            // Resources first, so the shader ships with the build; Shader.Find
            // as a fallback.
            var shader = Resources.Load<Shader>("Shaders/FxAdditive")
                          ?? Shader.Find("L2Clone/FxAdditive");
            // With no shader there is nothing to render with, so the component disables itself;
            // Play and Pillar then return early and Unity stops calling Update.
            if (shader == null)
            {
                // Say so, ONCE, and stop.
                Debug.LogError("[FxPlayer] FxAdditive shader missing from this build — skill effects are off.");
                enabled = false;
                return;
            }
            _material = new Material(shader) { name = "FxAdditive" };

            // Sparks alone get drag, so they burst out fast and slow down, while dots and streaks
            // keep their emitted velocity for their whole life.
            _dots    = Make("FxDots", ParticleSystemRenderMode.Billboard, 1500, 0f);
            _sparks  = Make("FxSparks", ParticleSystemRenderMode.Stretch, 800, 5f);
            _streaks = Make("FxStreaks", ParticleSystemRenderMode.Stretch, 300, 0f);
            // Position is then taken as the given world point, with no shape offset added.
            _p = new ParticleSystem.EmitParams { applyShapeToPosition = false };
        }

        /// <summary>
        /// Builds one child particle system that only shows particles emitted by script: emission
        /// and shape are off, start speed and gravity are zero, and simulation is in world space so
        /// emitted particles stay put when this object moves. Every particle fades out and shrinks,
        /// and drag is added only when drag is above zero.
        /// </summary>
        private ParticleSystem Make(string name, ParticleSystemRenderMode mode, int max, float drag)
        {
            var go = new GameObject(name);
            go.transform.SetParent(transform, false);

            var ps = go.AddComponent<ParticleSystem>();
            // Clears anything the new component started with before its settings are changed.
            ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

            var main = ps.main;
            // Looping with emission off keeps the system playing indefinitely, so particles
            // emitted at any time are simulated and drawn.
            main.loop = true;
            main.duration = 1f;
            main.playOnAwake = false;
            main.simulationSpace = ParticleSystemSimulationSpace.World;
            main.maxParticles = max;

            // Velocity lives IN each particle, not here.
            main.startSpeed = 0f;
            main.gravityModifier = 0f;

            var emission = ps.emission;
            emission.enabled = false;

            var shape = ps.shape;
            shape.enabled = false;

            // Colour lives here and on the particle, so additive light fades to
            // nothing instead of hard-cutting when a particle dies.
            var col = ps.colorOverLifetime;
            col.enabled = true;
            var fade = new Gradient();
            // Alpha runs 1 at birth, 0.8 at half life and 0 at death; it multiplies the colour
            // given at emit time.
            fade.SetKeys(
                new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) },
                new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0.8f, 0.5f), new GradientAlphaKey(0f, 1f) });
            col.color = new ParticleSystem.MinMaxGradient(fade);

            // Shrink too, so a dot does not leave a trail of its own width.
            var size = ps.sizeOverLifetime;
            size.enabled = true;
            // Size falls linearly from full to 40 percent, so a dot of start size 0.5 ends at 0.2.
            size.size = new ParticleSystem.MinMaxCurve(1f, AnimationCurve.Linear(0f, 1f, 1f, 0.4f));

            if (drag > 0f)
            {
                var velocity = ps.limitVelocityOverLifetime;
                velocity.enabled = true;
                velocity.drag = drag;
                velocity.multiplyDragByParticleSize = false;
                velocity.multiplyDragByParticleVelocity = false;
            }

            var renderer = go.GetComponent<ParticleSystemRenderer>();
            renderer.sharedMaterial = _material;
            renderer.renderMode = mode;
            if (mode == ParticleSystemRenderMode.Stretch)
            {
                // Stretched particles grow with speed: a spark at 4 units per second gets 0.2
                // extra length from the velocity scale on top of 1.5 times its size.
                renderer.velocityScale = 0.05f;
                renderer.lengthScale = 1.5f;
            }
            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            renderer.receiveShadows = false;
            // No sorting, which suits additive blending, since the sum is the same in any order.
            renderer.sortMode = ParticleSystemSortMode.None;

            // Must play once configured, or the Emit calls in Dot would create particles that
            // never advance.
            ps.Play();
            return ps;
        }

        // ------------------------------------------------------------ casting

        /// <summary>
        /// Drives the live FX from one combat event — generic across every
        /// skill, basic attack included.
        /// </summary>
        public void Play(CombatEvent e)
        {
            // Error outcomes and events arriving while disabled draw nothing.
            if (!enabled || e == null || e.Outcome == CombatOutcome.Error) return;
            // A session with no entities yet has no one to aim at.
            if (Entities == null) return;

            var target = Entities.Find(e.TargetId);
            if (target == null) return;

            // An event without a skill id is a basic attack.
            if (string.IsNullOrEmpty(e.SkillId))
            {
                // Only a swing between two different entities can produce a shot.
                if (e.Swing > 0f && e.AttackerId != e.TargetId)
                {
                    // A bow autoattack fires its own arrow.
                    var shooter = Entities.Find(e.AttackerId);
                    if (shooter != null && shooter.HeldWeapon == WeaponType.Bow)
                    {
                        // The basic shot flies as a small dot missile, not a streak, sized
                        // BasicArrowSize; it lands with an impact only on a critical and otherwise
                        // just disappears on arrival.
                        Launch(e.TargetId, Chest(shooter), Chest(target),
                            e.Outcome == CombatOutcome.Critical ? Landing.Impact : Landing.None,
                            ArrowTint, arrow: false, size: BasicArrowSize);
                        return;
                    }
                }

                // A blade catching.
                if (e.Skill == null && e.Outcome == CombatOutcome.Critical)
                    Impact(Chest(target), PhysicalTint, 0.6f);
                return;
            }

            var def = SkillCatalog.Get(e.SkillId);
            if (def == null) return;

            // A skill with no delivery shows nothing.
            var delivery = SkillFxRules.Delivery(def);
            if (delivery == SkillFx.None) return;
            var landing = LandingOf(e, def);

            // A cast on oneself, an IMMEDIATE one or one whose caster has no
            // view is drawn on the target only.
            var self = e.AttackerId == e.TargetId ? null : Entities.Find(e.AttackerId);
            var tint = TintOf(def, landing);
            if (self == null || delivery == SkillFx.Immediate)
            {
                Land(target, landing);
                return;
            }

            // Both ends are taken from the views' current positions at the moment the event
            // arrives.
            var from = Chest(self);
            var to = Chest(target);
            switch (delivery)
            {
                case SkillFx.Projectile:
                case SkillFx.Arrow:
                    // Landing is deferred: the flight lands when Step sees its arrival time pass.
                    Launch(e.TargetId, from, to, landing, tint, arrow: delivery == SkillFx.Arrow);
                    break;
                case SkillFx.Beam:
                    // Beams and slashes appear at once, so the landing plays in the same frame
                    // rather than waiting for a flight.
                    Beam(from, to, tint);
                    Land(target, landing);
                    break;
                case SkillFx.Slash:
                    Slash(from, to, tint);
                    Land(target, landing);
                    break;
                default:    // any other delivery only lands
                    Land(target, landing);
                    break;
            }
        }

        // ------------------------------------------------------------ pillar

        /// <summary>
        /// A pillar of light rising from the view's own feet.
        /// </summary>
        public void Pillar(EntityView view)
        {
            if (!enabled || view == null) return;
            // Uses the view's current feet once; the burst does not follow the view afterwards.
            PillarAt(Feet(view));
        }

        /// <summary>
        /// A pillar placed at a spot in the world, not parented to anyone.
        /// </summary>
        private void PillarAt(Vector3 feet)
        {
            // Fifty dots start within BasicArrowSize of the centre and up to 0.4 above the feet,
            // rise at 2.5 to 5 units per second and drift outward at 0.6 times their offset,
            // living 1 to 1.5 seconds.
            const int count = 50;
            for (int i = 0; i < count; i++)
            {
                var a = UnityEngine.Random.insideUnitCircle * BasicArrowSize;
                Dot(_dots, feet + new Vector3(a.x, UnityEngine.Random.Range(0f, 0.4f), a.y),
                    new Vector3(a.x * 0.6f, UnityEngine.Random.Range(2.5f, 5f), a.y * 0.6f),
                    UnityEngine.Random.Range(0.15f, 0.3f), UnityEngine.Random.Range(1f, 1.5f), PillarTint);
            }

            // A flat ring of 28 dots spreading from the feet, plus one large short-lived flash at
            // 0.6 height, dimmed to 80 percent.
            Ring(feet + Vector3.up * 0.05f, 28, radius: 0.3f, outward: 1.4f, up: 0.2f,
                size: 0.22f, life: 1f, tint: PillarTint);
            Dot(_dots, feet + Vector3.up * 0.6f, Vector3.zero, 2.2f, 0.5f, PillarTint * 0.8f);
        }

        /// <summary>
        /// Maps the outcome to what plays at the target; outcomes not listed give None.
        /// </summary>
        private static Landing LandingOf(CombatEvent e, SkillDef def)
        {
            switch (e.Outcome)
            {
                case CombatOutcome.Hit:
                case CombatOutcome.DeathTouched:
                case CombatOutcome.PetTouched:
                    return Landing.Impact;
                case CombatOutcome.Critical:
                    return Landing.ImpactCrit;
                case CombatOutcome.Blocked:
                    // A block that still dealt damage shows a dim knock; a block with zero damage
                    // shows nothing.
                    return e.Damage > 0 ? Landing.ImpactDim : Landing.None;
                case CombatOutcome.Mended:
                    return Landing.Heal;
                case CombatOutcome.Recharged:
                    return Landing.Mana;
                case CombatOutcome.Affected:
                    // An applied effect rises as a buff ring unless the skill is hostile, in which
                    // case it falls as debuff motes.
                    return SkillFxRules.IsHostile(def) ? Landing.Debuff : Landing.Aura;
                default:
                    return Landing.None;
            }
        }

        /// The landing's colour first, then the skill's weapon and category.
        private static Color TintOf(SkillDef def, Landing landing)
        {
            // The four non-impact landings return here, so a healing landing is green whatever the
            // skill's category.
            switch (landing)
            {
                case Landing.Heal: return HealTint;
                case Landing.Mana: return ManaTint;
                case Landing.Aura: return BuffTint;
                case Landing.Debuff: return DebuffTint;
            }
            // Checked before category, so a bow skill in the magic category still gets the arrow
            // colour.
            if (def.RequiredWeapon == WeaponType.Bow) return ArrowTint;
            switch (def.Category)
            {
                case SkillCategory.Heal: return HealTint;
                case SkillCategory.Buff: return BuffTint;
                case SkillCategory.Debuff: return DebuffTint;
                case SkillCategory.Magic: return MagicTint;
                default: return PhysicalTint;
            }
        }

        // ------------------------------------------------------------ landings

        /// <summary>
        /// Every cast LANDS somewhere. IMMEDIATE casts have no flight but every
        /// one of them still plays its outcome.
        /// </summary>
        private void Land(EntityView target, Landing landing) => LandAt(Feet(target), landing);

        /// <summary>
        /// Takes feet, not chest, because glows, rings and motes start at the ground while the
        /// impact cases need the chest height added.
        /// </summary>
        private void LandAt(Vector3 feet, Landing landing)
        {
            var chest = feet + Vector3.up * ChestHeight;
            switch (landing)
            {
                case Landing.Impact:
                    Impact(chest, PhysicalTint, 1f);
                    break;
                case Landing.ImpactCrit:
                    // A critical doubles the impact scale: 20 sparks instead of 10, thrown about
                    // 1.41 times faster, and a flash twice the size.
                    Impact(chest, new Color(1f, 0.55f, 0.25f), 2f);
                    break;
                case Landing.ImpactDim:
                    // Scale 0.5 gives five sparks, a flash of 0.275 and the grey failure colour.
                    Impact(chest, FailTint, 0.5f);
                    break;
                case Landing.Heal:
                    Glow(feet, HealTint);
                    break;
                case Landing.Mana:
                    Glow(feet, ManaTint);
                    break;
                case Landing.Aura:
                    // Twenty dots in a 0.45-radius ring a little above the feet, moving outward at
                    // 0.5 and upward at 1.3 times a random 0.8 to 1.2.
                    Ring(feet + Vector3.up * 0.05f, 20, BasicArrowSize, 0.5f, 1.3f, 0.24f, 0.85f, BuffTint);
                    break;
                case Landing.Debuff:
                    Motes(feet);
                    break;
            }
        }

        /// <summary>
        /// Scale drives the spark count linearly, rounded, and spark speed by its square root: at
        /// scale 1 that is 10 sparks at 2.5 to 4.5 units per second, ending in one flash dot of
        /// 0.55 times the scale lasting 0.15 seconds.
        /// </summary>
        private void Impact(Vector3 at, Color tint, float scale)
        {
            var sparks = Mathf.RoundToInt(10 * scale);
            for (int i = 0; i < sparks; i++)
            {
                // Up and out, not into the ground where half would die unseen.
                var dir = UnityEngine.Random.onUnitSphere;
                // The vertical part is made non-negative and flattened to 60 percent.
                dir.y = Mathf.Abs(dir.y) * 0.6f;
                Dot(_sparks, at, dir * UnityEngine.Random.Range(2.5f, 4.5f) * Mathf.Sqrt(scale),
                    UnityEngine.Random.Range(0.05f, 0.09f), UnityEngine.Random.Range(0.2f, 0.35f), tint);
            }
            Dot(_dots, at, Vector3.zero, 0.55f * scale, 0.15f, tint);
        }

        private void Glow(Vector3 feet, Color tint)
        {
            // Motes rising around the target, with a glow at the chest.
            const int count = 22;
            for (int i = 0; i < count; i++)
            {
                // Points within BasicArrowSize of the target's axis; the same offset also sets the
                // outward drift.
                var a = UnityEngine.Random.insideUnitCircle * BasicArrowSize;
                Dot(_dots, feet + new Vector3(a.x, UnityEngine.Random.Range(0.1f, 1.2f), a.y),
                    new Vector3(a.x * ChestHeight, UnityEngine.Random.Range(0.6f, 1.4f), a.y * ChestHeight),
                    UnityEngine.Random.Range(0.18f, 0.3f), UnityEngine.Random.Range(0.8f, 1.2f), tint);
            }
            // A single still dot at chest height, larger than the motes and dimmed to 80 percent.
            Dot(_dots, feet + Vector3.up * ChestHeight, Vector3.zero, 1.3f, 0.35f, tint * 0.8f);
        }

        private void Motes(Vector3 feet)
        {
            // A swirling fall of motes around the target.
            const int count = 14;
            for (int i = 0; i < count; i++)
            {
                // Motes are evenly spaced, not random: 14 of them, 2π/14 radians (about 25.7
                // degrees) apart.
                float a = i * (Mathf.PI * 2f / count);
                var dir = new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a));
                // The tangent to the circle; velocity mixes it with an outward push and a fall of
                // ChestHeight to 1.3 units per second, so each mote spirals down from 1.5 to 2
                // units up.
                var side = new Vector3(-dir.z, 0f, dir.x);
                Dot(_dots, feet + dir * 0.3f + Vector3.up * UnityEngine.Random.Range(1.5f, 2f),
                    side * 0.7f + dir * 0.35f + Vector3.down * UnityEngine.Random.Range(ChestHeight, 1.3f),
                    UnityEngine.Random.Range(0.2f, 0.3f), UnityEngine.Random.Range(1f, 1.3f), DebuffTint);
            }
        }

        /// <summary>
        /// Places count dots evenly around a horizontal circle, each moving straight outward from
        /// the centre plus an upward part jittered between 0.8 and 1.2; lifetimes vary between 0.85
        /// and 1.1 times life.
        /// </summary>
        private void Ring(Vector3 centre, int count, float radius, float outward, float up,
            float size, float life, Color tint)
        {
            for (int i = 0; i < count; i++)
            {
                float a = i * (Mathf.PI * 2f / count);
                var dir = new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a));
                Dot(_dots, centre + dir * radius, dir * outward + Vector3.up * up * UnityEngine.Random.Range(0.8f, 1.2f),
                    size, life * UnityEngine.Random.Range(0.85f, 1.1f), tint);
            }
        }

        private void Beam(Vector3 from, Vector3 to, Color tint)
        {
            var delta = to - from;
            // One dot about every 0.2 units, kept between 4 and 48 steps: 3 units gives 15 steps,
            // 0.4 units is raised to 4, and 20 units is capped at 48.
            var steps = Mathf.Clamp(Mathf.RoundToInt(delta.magnitude / 0.2f), 4, 48);
            // The bound is inclusive so both endpoints get a dot, which makes steps plus one dots
            // in all.
            for (int i = 0; i <= steps; i++)
            {
                Dot(_dots, from + delta * (i / (float)steps),
                    UnityEngine.Random.insideUnitSphere * 0.15f, 0.22f,
                    UnityEngine.Random.Range(0.3f, 0.4f), tint);
            }
        }

        private void Slash(Vector3 from, Vector3 to, Color tint)
        {
            // Only the horizontal direction is kept, so a slash lies flat even when the target
            // stands higher or lower.
            var forward = to - from;
            forward.y = 0;
            // When the two are nearly stacked there is no usable direction, so world forward is
            // used instead of normalising a near-zero vector.
            if (forward.sqrMagnitude < 1e-4f) forward = Vector3.forward;
            forward.Normalize();

            // Picks the sweep side at random per slash, mirroring both the angles and the travel
            // direction.
            bool left = UnityEngine.Random.value < 0.5f;
            const int count = 9;
            for (int i = 0; i < count; i++)
            {
                // Streaks fan from -70 to +70 degrees around forward in 17.5-degree steps, placed
                // 0.55 units out from the attacker.
                var dir = Quaternion.AngleAxis(Mathf.Lerp(-70f, 70f, i / (count - 1f)) * (left ? 1f : -1f), Vector3.up) * forward;
                var vel = Quaternion.AngleAxis(left ? 90f : -90f, Vector3.up) * dir;
                // Streaks also climb from 0.15 below to 0.15 above chest height across the fan,
                // and later streaks live slightly longer, from 0.14 to 0.22 seconds.
                Dot(_streaks, from + dir * 0.55f + Vector3.up * ((i / (count - 1f)) - 0.5f) * 0.3f,
                    vel * 7f, 0.08f, 0.14f + i * 0.01f, tint);
            }
        }

        // -------------------------------------------------------- flights

        /// <summary>
        /// Starts an arrow or a missile for its target. An arrow is a single
        /// thin streak; a missile is a dot that leaves a trail behind it.
        /// </summary>
        private void Launch(Guid target, Vector3 from, Vector3 to, Landing landing, Color tint,
            bool arrow, float size = 1f)
        {
            // Missiles cover 20 units per second and arrows 30, kept between 0.1 and 0.4 seconds:
            // a 6-unit missile takes 0.3, a 10-unit missile is capped at 0.4, and a 1-unit arrow
            // is raised to 0.1.
            float duration = Mathf.Clamp((to - from).magnitude / (arrow ? 30f : 20f), 0.1f, 0.4f);

            int slot = -1;
            // Takes the first free slot, scanning from the start.
            for (int i = 0; i < MaxFlights; i++)
            {
                if (_flights[i].Live) continue;
                slot = i;
                break;
            }
            // When the pool is full the effect lands at once; everything
            // still ends somewhere, and losing a trail costs only style.
            if (slot < 0)
            {
                // The arrival point is chest height, so lowering it by ChestHeight gives the feet
                // LandAt expects.
                LandAt(to - Vector3.up * ChestHeight, landing);
                return;
            }

            _flights[slot] = new Flight
            {
                Live = true,
                Target = target,
                From = from,
                To = to,
                Start = _now,
                Arrive = _now + duration,
                NextTrail = _now,
                Landing = landing,
                Tint = tint,
                Arrow = arrow,
                Size = size,
            };

            // Velocity times duration equals the full path, and the head particle's lifetime is
            // the duration, so it dies just as it reaches the target and the flight lands.
            var velocity = (to - from) / duration;
            if (arrow)
                Dot(_streaks, from, velocity, 0.07f, duration, tint);
            else
                Dot(_dots, from, velocity, 0.6f * size, duration, tint);
        }

        /// <summary>
        /// Advances the flights: trails in-flight missiles and lands finished ones.
        /// </summary>
        private void Update() => Step(Time.deltaTime);

        /// <summary>
        /// Advances the private clock by dt and then either lands or trails each live flight; dt is
        /// frame time from Update or a fixed step from PreviewAdvance.
        /// </summary>
        private void Step(float dt)
        {
            _now += dt;
            var now = _now;

            for (int i = 0; i < MaxFlights; i++)
            {
                // Works through a reference so the changes to Live and NextTrail are stored in the
                // array and not in a copy.
                ref var f = ref _flights[i];
                if (!f.Live) continue;

                if (now >= f.Arrive)
                {
                    // The slot is freed before landing, so it can be reused by a later Launch.
                    f.Live = false;
                    // Land on the target where it is now, else where it was aimed.
                    var target = Entities != null ? Entities.Find(f.Target) : null;
                    LandAt(target != null ? Feet(target) : f.To - Vector3.up * ChestHeight, f.Landing);
                    continue;
                }

                // Arrows carry no trail; missiles drop one jittered trail dot at most every 1/50
                // second.
                if (!f.Arrow && now >= f.NextTrail)
                {
                    // Due times come from the current clock, not the previous due time, so at 30
                    // frames per second there is one trail dot per frame and none are made up.
                    f.NextTrail = now + 1f / 50f;
                    // Progress from 0 at launch to 1 at arrival, so the trail dot sits on the
                    // straight line where the head is now.
                    var p = Mathf.InverseLerp(f.Start, f.Arrive, now);
                    Dot(_dots, Vector3.Lerp(f.From, f.To, p),
                        UnityEngine.Random.insideUnitSphere * 0.2f * f.Size, 0.28f * f.Size, 0.25f,
                        f.Tint * 0.7f);
                }
            }
        }

        // ---------------------------------------------------------- preview

        /// <summary>
        /// Kills whatever a previous preview left in flight, so successive
        /// asset reports do not stack effects onto one clip.
        /// </summary>
        public void PreviewClear()
        {
            // Freeing the slots first means no pending flight lands on the next Step.
            for (var i = 0; i < MaxFlights; i++) _flights[i].Live = false;
            // Advancing 3 seconds without restarting outlives every lifetime emitted here, the
            // longest being the pillar's 1.5 seconds, so every existing particle dies.
            _dots.Simulate(3f, true, false, false);
            _sparks.Simulate(3f, true, false, false);
            _streaks.Simulate(3f, true, false, false);
        }

        /// <summary>
        /// Drives one effect in isolation for an asset report — no combat
        /// event, no skill catalogue, just the named shape between the two.
        /// </summary>
        public void PreviewShot(string what, Vector3 fromFeet, Vector3 toFeet)
        {
            // Callers give feet positions; effects that travel need chest height, while the
            // landings below take the feet directly.
            var from = fromFeet + Vector3.up * ChestHeight;
            var to   = toFeet + Vector3.up * ChestHeight;
            // Any name not listed below draws nothing.
            switch (what)
            {
                case "projectile":
                    // The empty id stands for no view, so when Find returns nothing for it the
                    // flight lands at the spot it was aimed at.
                    Launch(Guid.Empty, from, to, Landing.Impact, MagicTint, arrow: false);
                    break;
                case "arrow":
                    Launch(Guid.Empty, from, to, Landing.Impact, ArrowTint, arrow: true);
                    break;
                case "basicarrow":  // the shot every archer fires unprompted
                    // Same flight as a basic bow attack that is not critical: a small dot with no
                    // landing.
                    Launch(Guid.Empty, from, to, Landing.None, ArrowTint, arrow: false, size: BasicArrowSize);
                    break;
                case "beam":
                    Beam(from, to, HealTint);
                    LandAt(toFeet, Landing.Heal);
                    break;
                case "slash":
                    Slash(from, to, PhysicalTint);
                    LandAt(toFeet, Landing.Impact);
                    break;
                case "crit":
                    LandAt(toFeet, Landing.ImpactCrit);
                    break;
                case "heal":
                    LandAt(toFeet, Landing.Heal);
                    break;
                case "mana":
                    LandAt(toFeet, Landing.Mana);
                    break;
                case "aura":
                    LandAt(toFeet, Landing.Aura);
                    break;
                case "debuff":
                    LandAt(toFeet, Landing.Debuff);
                    break;
                case "pillar":
                    PillarAt(toFeet);
                    break;
            }
        }

        /// <summary>
        /// Live particle counts of the three systems, for asset reports.
        /// </summary>
        public string PreviewCounts =>
            $"dots {_dots.particleCount} (playing {_dots.isPlaying}), sparks {_sparks.particleCount}, streaks {_streaks.particleCount}";

        /// <summary>
        /// One manual tick: flights move on the private clock first, so landings emitted in this
        /// step are simulated by the same dt, then each system advances by dt without restarting.
        /// </summary>
        public void PreviewAdvance(float dt)
        {
            Step(dt);
            _dots.Simulate(dt, true, false, false);
            _sparks.Simulate(dt, true, false, false);
            _streaks.Simulate(dt, true, false, false);
        }

        // -------------------------------------------------------- emission

        private void Dot(ParticleSystem ps, Vector3 pos, Vector3 vel, float size, float life, Color tint)
        {
            _p.position = pos;
            _p.velocity = vel;
            _p.startSize = size;
            _p.startLifetime = life;
            _p.startColor = tint;
            // Emits exactly one particle with these values; the colour set here is then multiplied
            // by the system's fade over lifetime.
            ps.Emit(_p, 1);
        }

        /// <summary>
        /// The feet sit <see cref="RootLift"/> below the view's transform.
        /// </summary>
        private static Vector3 Feet(EntityView v) => v.transform.position - Vector3.up * RootLift;
        /// Chest height above the feet.
        private static Vector3 Chest(EntityView v) => Feet(v) + Vector3.up * ChestHeight;
    }
}
