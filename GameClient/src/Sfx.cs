/*
 * Turns combat events, level-ups, loot, clicks, sitting and the local character's movement into
 * short sound effects played on a fixed ring of 2D audio sources. Play sorts a combat event into
 * cues. Instant cues go through At, which scales them by ground distance from the local character
 * and pans them by camera direction. Projectile impacts are queued in _pending with a travel
 * delay, and Update releases them when due. Every path ends in Emit, which applies the saved
 * levels, a per-cue repeat guard and a random clip and pitch; clips load asynchronously by cue
 * name, so a cue played before its load finishes is silent.
 */
using System;
using System.Collections.Generic;
using Game.Shared;
using UnityEngine;

namespace Game.Client
{
    /// <summary>
    /// Realises the server's authoritative feedback as audio (spec 12.4): the combat event and
    /// level-ups the server sends, plus the purely local corroboration of a cast bar the client
    /// built itself. Nothing here changes gameplay; an absent clip is silence, never an error.
    /// </summary>
    public class Sfx : MonoBehaviour
    {
        // --- Settings (M29) ------------------------------------------------
        /// <summary>Mixer levels, saved under the PlayerPrefs keys below. Read once on boot so the saved level already governs the first swing.</summary>
        public static float Master = 1f, Effects = 0.8f, MusicVolume = 0.5f;
        public static bool Muted;
        /// <summary>
        /// PlayerPrefs key names read by LoadPrefs; Prefs below lists all four in declaration
        /// order.
        /// </summary>
        public const string MasterPref = "snd.master", EffectsPref = "snd.volume",
            MusicPref = "snd.music", MutePref = "snd.mute";
        public static readonly string[] Prefs = { MasterPref, EffectsPref, MusicPref, MutePref };

        /// <summary>Master muted reads as silence; the level is unchanged, so unmuting restores it.</summary>
        public static float EffectsLevel => Muted ? 0f : Master * Effects;
        /// <summary>
        /// Example: Master 0.5 and MusicVolume 0.5 give 0.25.
        /// </summary>
        public static float MusicLevel => Muted ? 0f : Master * MusicVolume;

        /// <summary>
        /// Each stored level is clamped into 0..1, and a missing key falls back to the same default
        /// as the field initialiser; mute is on only when the stored int is exactly 1.
        /// </summary>
        public static void LoadPrefs()
        {
            Master = Mathf.Clamp01(PlayerPrefs.GetFloat(MasterPref, 1f));
            Effects = Mathf.Clamp01(PlayerPrefs.GetFloat(EffectsPref, 0.8f));
            MusicVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(MusicPref, 0.5f));
            Muted = PlayerPrefs.GetInt(MutePref, 0) == 1;
        }

        /// <summary>
        /// Set by the latest Awake and cleared in OnDestroy only while it still points at this
        /// object.
        /// </summary>
        public static Sfx Instance { get; private set; }

        /// <summary>
        /// Supplies entities, SelfId and stats; every playback path returns quietly while it or its
        /// Entities is null.
        /// </summary>
        public GameBoot Boot;

        // Base gain per cue. The dry recordings sit well below full scale; the mixer's levels
        // term then sets how loud they are.
        private static readonly Dictionary<string, float> Gain = new Dictionary<string, float>{
            {"hit_blade", 0.7f}, {"hit_blunt", 0.7f}, {"crit", 0.8f}, {"block", 0.6f},
            {"miss", 0.35f}, {"bow_shot", 0.6f}, {"arrow_hit", 0.6f}, {"spell_cast", 0.5f},
            {"spell_hit", 0.6f}, {"spell_fail", 0.4f}, {"heal", 0.45f}, {"mana", 0.45f},
            {"buff", 0.4f}, {"debuff", 0.5f}, {"death", 0.7f}, {"death_self", 0.8f},
            {"levelup", 0.8f}, {"loot_gold", 0.6f}, {"loot_item", 0.6f}, {"ui_click", 0.3f},
            {"step_grass", 0.25f}, {"step_stone", 0.25f}, {"swing", 0.35f}, {"cast_start", 0.4f},
            {"mob_hurt", 0.45f}, {"player_hurt", 0.5f}, {"player_death", 0.7f}, {"body_fall", 0.5f},
            {"sit", 0.4f},
        };

        /// <summary>
        /// Every cue pools its sounds under one name and Emit picks one at random, so repeats
        /// vary. A cue with no clip at all is silence.
        /// </summary>
        private readonly Dictionary<string, AudioClip[]> _clips = new Dictionary<string, AudioClip[]>();
        /// <summary>
        /// Unscaled time each cue last started, for Emit's repeat guard.
        /// </summary>
        private readonly Dictionary<string, float> _lastPlayed = new Dictionary<string, float>();
        /// <summary>
        /// Delayed impacts waiting for their due time; Update plays and removes them.
        /// </summary>
        private readonly List<Pending> _pending = new List<Pending>();
        /// <summary>
        /// Cues already handed to the loader, so each is requested at most once even if its load
        /// yields nothing.
        /// </summary>
        private readonly HashSet<string> _asked = new HashSet<string>();

        /// <summary>
        /// Full is the distance up to which a cue plays at full gain, Silent the distance at or
        /// beyond which it is dropped, Repeat the minimum gap in seconds between two starts of one
        /// cue.
        /// </summary>
        private const float Full = 6f, Silent = 40f, Repeat = 0.05f;
        /// <summary>
        /// Size of the voice ring; one more overlapping sound than this cuts off the oldest voice.
        /// </summary>
        private const int Voices = 16;
        private static readonly AudioClip[] NoClips = new AudioClip[0];
        private AudioSource[] _voices;
        /// <summary>
        /// Index of the voice Emit takes next, cycling round the ring.
        /// </summary>
        private int _next;
        private Vector3 _lastSelf;
        private bool _hasLastSelf;
        /// <summary>
        /// _nextStep of 0 means no step is scheduled; _stepSpeed is the smoothed ground speed.
        /// </summary>
        private float _nextStep, _stepSpeed;

        /// <summary>
        /// One queued impact: the game time it is due, its cue, the entity it sounds at and a gain
        /// multiplier.
        /// </summary>
        private struct Pending
        {
            public float At;
            public string Cue;
            public Guid Target;
            public float Gain;
        }

        /// <summary>
        /// Registers the instance and applies saved levels before any sound, then builds the voice
        /// ring.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            LoadPrefs();
            _voices = new AudioSource[Voices];
            for (var i = 0; i < Voices; i++)
            {
                var voice = gameObject.AddComponent<AudioSource>();
                voice.playOnAwake = false;
                voice.spatialBlend = 0f; // 2D, deliberately: panning below replaces the inverse-distance law.
                _voices[i] = voice;
            }
            // Every known cue loads now, so the first swing or spell is not the one that waits on
            // the disc; any other cue loads on first request. Either way a cue never loaded plays nothing.
            foreach (var name in Gain.Keys) Request(name);
        }

        private void OnDestroy()
        {
            // A newer instance that already replaced Instance is left in place.
            if (Instance == this) Instance = null;
        }

        /// <summary>The server's verdict for an action, as the sound it earns.</summary>
        public void Play(CombatEvent e)
        {
            // Without an event or a world there is nothing to place a sound at, so nothing plays.
            if (e == null || Boot == null || Boot.Entities == null) return;
            // Used only in the death branch, for the extra centred death_self sting.
            var toSelf = e.TargetId == Boot.SelfId;
            // Death is handled before the view lookup and takes its kind from the entity state;
            // both cues still go through At, which needs the view to exist.
            if (e.Outcome == CombatOutcome.Dead)
            {
                var isPlayer = Boot.Entities.TryGetState(e.TargetId, out var deadState) && deadState.Kind == EntityKind.Player;
                At(e.TargetId, isPlayer ? "player_death" : "death");
                At(e.TargetId, "body_fall");
                if (toSelf) Ui("death_self");
                return;
            }
            var target = Boot.Entities.Find(e.TargetId);
            if (target == null) return;
            // A self-inflicted event has no separate attacker, so no swing or launch sound plays
            // for it.
            var attacker = e.AttackerId == e.TargetId ? null : Boot.Entities.Find(e.AttackerId);
            // No skill means a plain weapon attack; a Swing of zero or less plays nothing at all.
            if (string.IsNullOrEmpty(e.SkillId))
            {
                if (e.Swing <= 0f) return;
                // A non-bow attacker gets a swing at its own position before the impact; a bow
                // gets a launch and a delayed arrival instead, and never reaches Strike.
                if (attacker != null && attacker.HeldWeapon != WeaponType.Bow) At(e.AttackerId, "swing");
                if (attacker != null && attacker.HeldWeapon == WeaponType.Bow)
                {
                    At(e.AttackerId, "bow_shot");
                    // A miss passes a null cue, which Arrive turns into silence, so a missed arrow
                    // is only its launch.
                    Arrive(attacker, target, true, e.Outcome == CombatOutcome.Miss ? null : "arrow_hit", e);
                    return;
                }
                Strike(e, attacker);
                return;
            }
            // Every skill ends in exactly one branch here, so only one of them sounds.
            var skill = SkillCatalog.Get(e.SkillId);
            // An unknown skill id plays nothing.
            if (skill == null) return;
            var delivery = SkillFxRules.Delivery(skill);
            // Heal, Mana and BuffApplied sound on the target at once; every other outcome is
            // sorted by delivery, bow first, then spell or projectile, then melee.
            switch (e.Outcome)
            {
                case CombatOutcome.Heal:
                    At(e.TargetId, "heal");
                    return;
                case CombatOutcome.Mana:
                    At(e.TargetId, "mana");
                    return;
                case CombatOutcome.BuffApplied:
                    At(e.TargetId, SkillFxRules.IsHostile(skill) ? "debuff" : "buff");
                    return;
                default:
                    // Tested before the spell branch, so a spell that requires a bow or uses arrow
                    // delivery sounds like a bow shot.
                    if (skill.RequiredWeapon == WeaponType.Bow || delivery == SkillFx.Arrow)
                    {
                        if (attacker != null) At(e.AttackerId, "bow_shot");
                        Arrive(attacker, target, true, e.Outcome == CombatOutcome.Miss ? null : "arrow_hit", e);
                        return;
                    }
                    if (skill.Category == SkillCategory.Spell || delivery == SkillFx.Projectile)
                    {
                        if (attacker != null) At(e.AttackerId, "spell_cast");
                        // A fizzle still travels and lands as spell_fail instead of spell_hit.
                        var cue = e.Outcome == CombatOutcome.Fizzled ? "spell_fail" : "spell_hit";
                        Arrive(attacker, target, false, cue, e);
                        return;
                    }
                    if (e.Swing > 0f && attacker != null) At(e.AttackerId, "swing");
                    Strike(e, attacker);
                    return;
            }
        }

        /// <summary>
        /// Immediate melee impact at the target: miss and block each get one cue; any other outcome
        /// is a hit, a crit or kill adds the crit cue, and a grunt may follow.
        /// </summary>
        private void Strike(CombatEvent e, EntityView attacker)
        {
            switch (e.Outcome)
            {
                case CombatOutcome.Miss: At(e.TargetId, "miss"); return;
                case CombatOutcome.Block: At(e.TargetId, "block"); return;
                default:
                    // Blade or blunt comes from a bitwise test of the held weapon's numeric value
                    // against a mask; with no attacker the value is 0, so the hit sounds blunt.
                    var edged = ((attacker == null ? 0 : (int)attacker.HeldWeapon) & 21) != 0;
                    At(e.TargetId, edged ? "hit_blade" : "hit_blunt");
                    if (e.Outcome == CombatOutcome.Crit || e.Outcome == CombatOutcome.Kill) At(e.TargetId, "crit");
                    var grunt = HurtCue(e);
                    if (grunt != null) At(e.TargetId, grunt);
                    return;
            }
        }

        // A projectile is not a hit: it is drawn flying, and lands when it arrives. The impact
        // sound and the grunt keep time with what the eye sees. Fizzled spells draw no grunt.
        private void Arrive(EntityView from, EntityView to, bool arrow, string cue, CombatEvent e)
        {
            if (cue == null) return;
            // Only Crit adds the crit layer here, queued with the same delay as the impact so both
            // land together.
            if (e.Outcome == CombatOutcome.Crit) Queue(from, to, arrow, "crit", e.TargetId);
            Queue(from, to, arrow, cue, e.TargetId);
            var grunt = e.Outcome == CombatOutcome.Fizzled ? null : HurtCue(e);
            if (grunt != null) Queue(from, to, arrow, grunt, e.TargetId);
        }

        /// <summary>
        /// Delay is attacker-to-target distance over 30 units per second for arrows or 20 for
        /// spells, clamped to 0.1..0.4 s: 9 units gives 0.3 s for an arrow, while 0.45 s for a
        /// spell clamps to 0.4. With no attacker the cue is due on the next Update. to must be
        /// non-null; Play has already returned when the target is missing.
        /// </summary>
        private void Queue(EntityView from, EntityView to, bool arrow, string cue, Guid target)
        {
            var delay = 0f;
            if (from != null)
            {
                var gap = to.transform.position - from.transform.position;
                delay = Mathf.Clamp(gap.magnitude / (arrow ? 30f : 20f), 0.1f, 0.4f);
            }
            // Due times use scaled game time, while Emit's repeat guard uses unscaled time.
            _pending.Add(new Pending { At = Time.time + delay, Cue = cue, Target = target, Gain = 1f });
        }

        /// <summary>
        /// The grunt for what the target just suffered: always on a crit or a kill, otherwise
        /// about one damaging hit in three.
        /// </summary>
        private string HurtCue(CombatEvent e)
        {
            // No damage, or no known state for the target, means no grunt.
            if (e.Damage <= 0 || !Boot.Entities.TryGetState(e.TargetId, out var target)) return null;
            // Random.value lies in 0..1, so a plain damaging hit keeps its grunt about 30% of the
            // time.
            if (e.Outcome != CombatOutcome.Crit && e.Outcome != CombatOutcome.Kill && UnityEngine.Random.value > 0.3f) return null;
            switch (target.Kind)
            {
                case EntityKind.Player: return "player_hurt";
                case EntityKind.Mob: return "mob_hurt";
                default: return null;
            }
        }

        /// <summary>The server's ding: the local character's own level rose.</summary>
        public void LevelUp() => Ui("levelup");

        /// <summary>Gold arrived.</summary>
        public void Gold() => Ui("loot_gold");

        /// <summary>An item arrived.</summary>
        public void Loot() => Ui("loot_item");

        /// <summary>A press confirmed where there is no other authoritative cue: a slot claim, a closed window, the tabs (spec 12.4).</summary>
        public void Click() => Ui("ui_click");

        /// <summary>The caster's own cast bar began: a local corroboration, played on the caster (spec 12.4).</summary>
        public void CastStart(Guid caster) => At(caster, "cast_start");

        /// <summary>
        /// Plays a cue positioned at an entity relative to the local character; an entity not found
        /// plays nothing, and the local character itself, or any entity while the local one is
        /// missing, plays centred at full gain.
        /// </summary>
        private void At(Guid id, string cue, float gain = 1f)
        {
            var entity = Boot != null && Boot.Entities != null ? Boot.Entities.Find(id) : null;
            if (entity == null) return;
            var self = Boot.Entities.Find(Boot.SelfId);
            if (self == null || id == Boot.SelfId) { Emit(cue, gain, 0f); return; }
            var away = entity.transform.position - self.transform.position;
            away.y = 0f;
            var distance = away.magnitude;
            if (distance >= Silent) return;
            // Linear fade between Full and Silent, squared when applied below: at 23 units, 1 -
            // 17/34 = 0.5, so the gain becomes 0.25.
            var falloff = distance <= Full ? 1f : 1f - (distance - Full) / (Silent - Full);
            var pan = 0f;
            var camera = Camera.main;
            if (camera != null && distance > 0.01f)
            {
                var right = camera.transform.right;
                right.y = 0f;
                // The sideways share of the direction against the camera's flattened right vector,
                // faded in over the first Full units and capped at 0.7 either way: a source 3
                // units straight to the right gives 1 × 0.5 × 0.7 = 0.35.
                pan = Mathf.Clamp(Vector3.Dot(away / distance, right.normalized) * Mathf.Clamp01(distance / Full), -1f, 1f) * 0.7f;
            }
            Emit(cue, gain * falloff * falloff, pan);
        }

        /// <summary>
        /// Non-positional cue: full gain, centred, needing no entity.
        /// </summary>
        private void Ui(string cue) => Emit(cue, 1f, 0f);

        private void Emit(string cue, float gain, float pan)
        {
            // Muted or negligible gain returns before any clip lookup, so no load is started.
            if (EffectsLevel <= 0.001f || gain <= 0.01f || _voices == null) return; // muted: no clip load, no voice
            var now = Time.unscaledTime;
            // A repeat of the same cue within Repeat seconds of its last start is dropped, so
            // stacked events sound once.
            if (_lastPlayed.TryGetValue(cue, out var last) && now - last < Repeat) return;
            var pool = ClipsOf(cue);
            // An empty pool returns before the timestamp is stored, so the repeat guard counts
            // only sounds that actually played.
            if (pool.Length == 0) return;
            _lastPlayed[cue] = now;
            var voice = _voices[_next];
            // Round-robin reuse: the next voice is stopped and taken whether or not it is still
            // playing.
            _next = (_next + 1) % _voices.Length;
            voice.Stop();
            voice.clip = pool[UnityEngine.Random.Range(0, pool.Length)];
            // Volume is level × caller gain × base gain, with 0.6 for a cue missing from the
            // table: Master 1, Effects 0.8, gain 0.25 and crit's 0.8 give 0.16.
            voice.volume = EffectsLevel * gain * (Gain.TryGetValue(cue, out var g) ? g : 0.6f);
            voice.panStereo = pan;
            voice.pitch = UnityEngine.Random.Range(0.94f, 1.06f); // no two plays are identical
            voice.Play();
        }

        /// <summary>
        /// The second lookup succeeds only if the loader's callback already ran inside Request.
        /// </summary>
        private AudioClip[] ClipsOf(string cue)
        {
            if (_clips.TryGetValue(cue, out var pool)) return pool;
            Request(cue);
            return _clips.TryGetValue(cue, out pool) ? pool : NoClips;
        }

        private void Request(string cue)
        {
            // HashSet.Add returns false for a cue already asked, so a load is never repeated.
            if (!_asked.Add(cue)) return;
            GameAssets.LoadAll<AudioClip>("Sounds/" + cue, clips =>
            {
                // Unity's overloaded null check skips the store when this component was destroyed
                // before the load finished.
                if (this != null) _clips[cue] = clips;
            });
        }

        private void Update()
        {
            var now = Time.time;
            // Iterates backwards so RemoveAt never shifts an entry still to be visited.
            for (var i = _pending.Count - 1; i >= 0; i--)
            {
                if (_pending[i].At > now) continue;
                var due = _pending[i];
                _pending.RemoveAt(i);
                // Played through At, so position and distance are taken when the impact lands, not
                // when it was queued.
                At(due.Target, due.Cue, due.Gain);
            }
            Footsteps();
            SitStand();
        }

        /// <summary>
        /// Move state seen on the previous frame, starting at the enum's zero value.
        /// </summary>
        private MoveState _lastMove;

        /// <summary>One "sit" on each change into or out of MoveState.Sit, as the stats report it.</summary>
        private void SitStand()
        {
            var stats = Boot != null ? Boot.Stats : null;
            if (stats == null) return;
            // Only a change of the Sit flag between frames sounds, once when sitting down and once
            // when getting up.
            var was = _lastMove == MoveState.Sit;
            var now = stats.MoveState == MoveState.Sit;
            _lastMove = stats.MoveState;
            if (was != now) Ui("sit");
        }

        /// <summary>
        /// Steps from the local character's own cadence: one sound per stride at the speed actually
        /// travelled, following a smoothed average of it (so a backed-off step stretches rather than
        /// stuttering), stone inside a safe zone and grass elsewhere.
        /// </summary>
        private void Footsteps()
        {
            if (Boot == null || Boot.Entities == null) return;
            var self = Boot.Entities.Find(Boot.SelfId);
            // Losing the local character clears the tracking, so the first frame back does not
            // read its return as movement.
            if (self == null) { _hasLastSelf = false; return; }
            var position = self.transform.position;
            var dt = Time.deltaTime;
            if (_hasLastSelf && dt > 0f)
            {
                var moved = position - _lastSelf;
                moved.y = 0f;
                var speed = moved.magnitude / dt;
                if (speed > 8f) speed = 0f; // a carry, a correction, a zone line: not a stride
                // Frame-rate independent smoothing with a 0.1 s time constant: at 60 fps each
                // frame moves about 15% of the way to the measured speed.
                _stepSpeed = Mathf.Lerp(_stepSpeed, speed, 1f - Mathf.Exp(-dt * 10f));
            }
            _lastSelf = position;
            _hasLastSelf = true;
            // Below 0.5 units per second the character counts as standing, and clearing the
            // schedule makes the next walk start fresh.
            if (_stepSpeed < 0.5f) { _nextStep = 0f; return; }
            var now = Time.time;
            // The first step of a walk comes 0.15 s after movement begins.
            if (_nextStep == 0f) _nextStep = now + 0.15f;
            if (now < _nextStep) return;
            // The interval shrinks from 0.55 s at 1 unit per second or slower to 0.32 s at 2.7 or
            // faster; at 1.85 it is 0.435 s.
            _nextStep = now + Mathf.Lerp(0.55f, 0.32f, Mathf.InverseLerp(1f, 2.7f, _stepSpeed));
            // The surface comes from the position in server coordinates: stone inside any safe
            // zone, grass elsewhere.
            var server = WorldMapper.ToServer(position);
            var hard = WorldMap.InAnySafeZone(server.x, server.y);
            Emit(hard ? "step_stone" : "step_grass", 1f, 0f);
        }
    }
}
