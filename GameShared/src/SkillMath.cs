/*
 * Holds stateless game arithmetic in one static class: boolean predicates that sort a skill into
 * physical or magical and hostile or not, plus numeric formulas for starting MP, effective range,
 * cast ticks, fail chance, damage and healing. The predicates build on each other: IsPhysical
 * feeds PacedByAttackSpeed, and IsContestedDebuff feeds both IsHostile overloads. The formulas
 * read only their arguments and the public constants, so nothing is shared or changed between
 * calls and they may be called in any order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Game.Shared
{
    /// <summary>Pure skill/caster math, shared by server and client.</summary>
    public static class SkillMath
    {
        /// <summary>Fraction of the total MP a character spawns (and respawns) with.</summary>
        public const float InitialMpFraction = 0.20f;

        /// <summary>Wit at which a skill's Casting Time is unchanged.</summary>
        public const int CastBaselineWit = 25;

        /// <summary>Cast-time change per point of Wit away from the baseline (two-sided — it lengthens a
        /// skill's cast below the baseline and shortens it above).</summary>
        public const float CastPercentPerWit = 0.012f;

        /// <summary>Heal scaling constant.</summary>
        public const float HealK = 15f;

        /// <summary>Critical hit multiplier for skills.</summary>
        public const float CritMultiplierSkills = 2f;

        /// <summary>Physical skills use Physical Attack and Physical Defence; everything else is magical.</summary>
        public static bool IsPhysical(SkillDef def) =>
            def.Category == SkillCategory.WeaponAttack || def.DebuffSchool == DebuffSchool.Physical || def.PhysicalCast;

        /// <summary>Physical skills are paced by Attack Speed.</summary>
        public static bool PacedByAttackSpeed(SkillDef def) => IsPhysical(def);

        /// <summary>Whether a skill's effect is a contested control effect that the target may resist.</summary>
        public static bool IsContestedDebuff(SkillDef def, SkillEffect effect) =>
            (effect & SkillEffect.ContestCc) != 0 ||
            def.DebuffSchool != DebuffSchool.None ||
            def.Charms ||
            def.Pulls ||
            def.SilencePhysical ||
            def.SilenceMagical;

        /// <summary>Whether a skill with the given effect is hostile to its target: contested control,
        /// any debuff effect, or a debuff-category skill.</summary>
        public static bool IsHostile(SkillDef def, SkillEffect effect) =>
            IsContestedDebuff(def, effect) || (effect & SkillEffect.AnyDebuff) != 0 || def.Category == SkillCategory.Debuff;

        /// <summary>A skill is hostile if its base effect or the effect of any of its stack levels is.</summary>
        public static bool IsHostile(SkillDef def)
        {
            // The base effect is tested first, so a skill whose own effect is hostile returns
            // without looking at its stack levels.
            if (IsHostile(def, def.Effect))
                return true;
            // Stack levels are walked from 1 up to Levels.Length inclusive; a null Levels array
            // gives zero passes, and a level whose StackLevelAt result is null is judged by the
            // base effect instead.
            for (int rollLevel = 1; rollLevel <= (def.Levels?.Length ?? 0); rollLevel++)
                if (IsHostile(def, def.StackLevelAt(rollLevel)?.Effect ?? def.Effect))
                    return true;
            // Reached only when neither the base effect nor any stack level is hostile.
            return false;
        }

        /// <summary>The MP a character spawns/respawns at: a fixed fraction of the total MP.</summary>
        public static int InitialMpOf(int totalMp) =>
            (int)(totalMp * InitialMpFraction);

        /// <summary>Which of three level bands (1-20 / 21-40 / 41+) a character's level falls into.</summary>
        public static int RangeTier(int level) => level < 21 ? 1 : level < 41 ? 2 : 3;

        /// <summary>A skill's effective cast/aim range. An authored range of 0 or less falls back to the
        /// basic attack range. Physical-damage skills with an authored range of at least 300 used by a
        /// Ranger or SpellBow are set to the level band's range (350 / 600 / 900); all others keep their
        /// authored range.</summary>
        public static float EffectiveRange(SkillDef def, Archetype? archetype, float basicAttackRange, int level, int skillLevel = 1)
        {
            // Skill levels of 0 or below read the level-1 range, so a bad skill level never
            // reaches RangeAt.
            float authored = def.RangeAt(skillLevel < 1 ? 1 : skillLevel);
            // A skill authored with range 0 therefore uses the caster's basic attack range, for
            // example 150 when that is passed in.
            if (authored <= 0f) return basicAttackRange;
            // The range is replaced only when all three hold: PhysicalDamage flag set, authored
            // range of 300 or more, and a Ranger or SpellBow archetype; a null archetype or a 250
            // authored range keeps the authored value.
            if (!def.Effect.HasFlag(SkillEffect.PhysicalDamage) ||
                authored < 300 ||
                archetype is not (Archetype.Ranger or Archetype.SpellBow)) return authored;
            // Tier 1 falls to the default arm, so level 15 gives 350, level 30 gives 600 and level
            // 45 gives 900. The band value replaces the authored range in both directions: a
            // Ranger skill authored at 800 drops to 350 at level 10 and rises to 900 at level 41.
            return RangeTier(level) switch { 2 => 600, 3 => 900, _ => 350 };
        }

        // Overload treating the character as level 1 at skill level 1, for callers without level context.
        public static float EffectiveRange(SkillDef def, Archetype? archetype, float basicAttackRange) =>
            EffectiveRange(def, archetype, basicAttackRange, 1, 1);

        /// <summary>Cast-time modifier from Wit vs the baseline, clamped to ±0.5.</summary>
        public static float CastModifier(int wit) =>
            Math.Clamp((CastBaselineWit - wit) * CastPercentPerWit, -0.5f, 0.5f);

        /// <summary>
        /// Scales a tick count by one plus CastModifier, rounds it, and never returns fewer than 2
        /// ticks, even for a base of 0.
        /// </summary>
        public static int AdjustedCastTicks(int baseTicks, int wit)
        {
            // Example: base 10 at Wit 35 gives a modifier of -0.12, so 8.8 rounds to 9; at Wit 0
            // the modifier is 0.3, giving 13; MathF.Round rounds halves to even, so 2.5 becomes 2.
            return Math.Max(2, (int)MathF.Round(baseTicks * (1f + CastModifier(wit))));
        }

        /// <summary>Magic skill fail chance from the level difference, clamped to a readable band.</summary>
        public static float SpellFailChance(int casterLevel, int targetLevel) =>
            Math.Clamp(0.03f + (targetLevel - casterLevel) * 0.02f, 0.01f, 0.8f);

        /// <summary>Physical skill damage: the skill's power plus twice the attack minus the defence, at least 1.</summary>
        public static int PhysicalSkillDamage(int power, float effAttack, float effDefence) =>
            Math.Max(1, power + (int)(effAttack * 2.0f - effDefence));

        /// <summary>Magical skill damage: the skill's power plus magical attack, twice the Wit, minus half
        /// the magical defence, at least 1.</summary>
        public static int MagicSkillDamage(int power, float effAttack, int wit, float effDefence) =>
            Math.Max(1, power + (int)(effAttack + wit * 2 - effDefence / 2.0f));

        /// <summary>Heal: (<paramref name="healPowerFlat"/> + <paramref name="skillPower"/>) * <paramref name="healPowerMod"/>,
        /// at least 1; 0 for skills without power.</summary>
        public static int HealAmount(int skillPower, int healPowerFlat, float healPowerMod) =>
            skillPower > 0 ? Math.Max(1, (int)((healPowerFlat + skillPower) * healPowerMod)) : 0;
    }
}
