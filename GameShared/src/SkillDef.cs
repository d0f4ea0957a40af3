/*
 * Holds one skill's authored values and answers what each value is at a given skill level. Every
 * per-level accessor goes through Lvl, which maps a 1-based level to an entry of Levels or to
 * null. The accessor then falls back to the record's base value, so an unleveled skill or an
 * out-of-range level always sees the base. The accessors do not share one fallback test. Some fall
 * back only when the level entry is missing, some when the level value is zero, and some when it
 * is zero or negative. The two static threat helpers and MagnitudeOf turn authored numbers into
 * single scores or sums.
 */
using System;
using System.Collections.Generic;

namespace Game.Shared
{
    /// <summary>
    /// One skill definition: its base values plus optional per-level overrides that fall
    /// back to the base when a level leaves them unset.
    /// </summary>
    public record SkillDef(
        string Id, string Name, BaseClass Class,
        SkillEffect Effect,
        int MpCost, int CastTicks, int CooldownTicks,
        float Range, int Power, int Flat = 0, float Mod = 0f, int DurationTicks = 0,
        EffectMagnitude[] Magnitudes = null,
        string BuffKey = "", int Rank = 0, bool FlatRank = false,
        string[] Replaces = null, string[] ChildBuffs = null,
        string Description = "",
        int SpCost = 1,
        SkillCategory Category = SkillCategory.Physical,
        BuffRow BuffRow = BuffRow.Buff,
        string ExclusiveGroup = "",
        TargetMode TargetMode = TargetMode.SelfOrTarget,
        float AreaRadius = 0f,
        bool AreaAtTarget = false,
        int MaxTargets = 0,
        string SelfBuff = null,
        float TargetFalloff = 0f,
        float InterruptDefense = 0f,
        int InterruptPower = 0,
        float InterruptMult = 1f,
        float BlockAccuracy = 0f,
        bool SureHit = false,
        DebuffSchool DebuffSchool = DebuffSchool.None,
        bool PhysicalCast = false,
        float DebuffLandMod = 1f,
        bool CanDouble = false,
        bool CanCrit = false,
        WeaponType RequiredWeapon = WeaponType.None,
        WeaponHands RequiredHands = WeaponHands.Any,
        ArmorWeights RequiredArmor = ArmorWeights.None,
        ShieldGate RequiredShield = ShieldGate.Any,
        bool BlowOnCrit = false,
        float CritRateMod = 1f,
        float RequireHpBelowFraction = 0f,
        int HpCost = 0,
        float PveDamageMult = 1f,
        float PvpDamageMult = 1f,
        float PhysDamageMult = 1f,
        float MagicDamageMult = 1f,
        TargetCondition ConditionalOn = TargetCondition.None,
        float ConditionalDamagePct = 0f,
        int MaxStacks = 1,
        StackLevel[] StackLevels = null,
        string StackKey = "",
        string ConsumeStackKey = "",
        int StacksPerCast = 1,
        SkillEffect DispelMask = SkillEffect.None,
        int DispelCount = 0,
        int DispelMaxLevel = 0,
        bool Cancellable = true,
        DotKind DotKind = DotKind.None,
        int DotPower = 0,
        float MpReceivedPct = 0f,
        float PhysSkillReflectChance = 0f,
        float PhysSkillReflectPct = 0f,
        float DebuffReflectChance = 0f,
        float BlinkRange = 0f,
        float KnockbackRange = 0f,
        bool Toggle = false,
        bool SeatsCaster = false,
        int HitCount = 1,
        string ChannelSkill = null,
        int ChannelShots = 0,
        int ChannelIntervalTicks = 2,
        float ProcChance = 0f,
        float ProcChanceTwoHanded = 0f,
        int ProcCooldownTicks = 0,
        bool ProcOnDamaged = false,
        bool ProcOnMagicCast = false,
        bool ProcMagicOnly = false,
        bool ProcBasicAttackOnly = false,
        string[] ProcSelfRungs = null,
        string[] ProcPartyRungs = null,
        string[] ProcVictimRungs = null,
        string ConsumableId = "",
        int ConsumableAmount = 1,
        string LearnConsumableId = "",
        int LearnConsumableAmount = 0,
        PassiveEffect? Passive = null,
        PassiveEffect[] ExtraPassives = null,
        string Abbrev = "",
        string Icon = "",
        SkillLevel[] Levels = null,
        float Lifesteal = 0f,
        ArmorMasteryProfile[] ArmorMasteryLevels = null,
        WeaponMasteryProfile[] WeaponMasteryLevels = null,
        float PhysMpCostPct = 0f,
        float MagicMpCostPct = 0f,
        float MasteryMult = 0f,
        float BuffBowRange = 0f,
        float PhysCooldownPct = 0f,
        float MagicCooldownPct = 0f,
        float CastTimePct = 0f,
        float BlowRatePct = 0f,
        bool GrantsHide = false,
        bool GrantsMobStealth = false,
        int MpPerSecond = 0,
        int HpPerSecond = 0,
        bool RevealsHidden = false,
        int NoHideTicks = 0,
        bool PlacesTrap = false,
        float TrapRadius = 150f,
        int TrapLifeTicks = 300,
        bool PlacesTotem = false,
        float TotemRadius = 300f,
        int TotemLifeTicks = 300,
        int TotemPulseTicks = 10,
        bool FixedCast = false,
        bool FixedCooldown = false,
        bool FragileCast = false,
        bool TeleportsToTown = false,
        bool RescuesCharacter = false,
        int GrantsSp = 0,
        bool Resurrect = false,
        float ResExpPct = 0f,
        float ResHpPct = 0f,
        bool KeepsBuffsOnDeath = false,
        bool AutoResurrect = false,
        bool FreezesHp = false,
        RewardRates Rewards = default,
        int TauntPower = 0,
        int TauntLockTicks = 0,
        bool MobTargetOnly = false,
        string[] SummonsWhisp = null,
        bool Charms = false,
        bool Pulls = false,
        float PullSeconds = 1.2f,
        bool ChargesToTarget = false,
        float MinChargeDistance = 0f,
        string ChargeArrivalSkill = null,
        WeaponType VulnerableToWeapon = WeaponType.None,
        float WeaponVulnerabilityPct = 0f,
        bool SilencePhysical = false,
        bool SilenceMagical = false,
        bool SharesLadderKey = false,
        float CritRatePenalty = 0f,
        float CritDamagePenalty = 0f,
        float MagicCritRatePenalty = 0f,
        float SkillEvadeChance = 0f,
        float CcResistMagical = 0f,
        float CcResistPhysical = 0f,
        float PhysicalResistPct = 0f,
        float HpRegenPerSecondPct = 0f,
        float MpRegenPerSecondPct = 0f,
        float MagicCritDamage = 0f,
        float MagicCritDamageDebuff = 0f,
        float MagicCritRateDebuff = 0f,
        bool DamageToMp = false,
        bool EndsOnDamageTaken = false,
        bool NeverAuto = false,
        float BuffMagicAccuracy = 0f,
        int BuffHealPowerFlat = 0,
        float BuffHealPowerPct = 0f,
        float BuffHealReceivedPct = 0f,
        bool CountsTowardBuffLimit = true,
        string[] CoveredKeys = null,
        ChargeRule Charge = null,
        float MoveSpeedPenaltyPct = 0f,
        bool PayHighestGatedRung = false,
        float MagicFailPoints = 0f,
        SkillFx Fx = SkillFx.Auto)
    {
        // Hashes by Id alone, and a null Id hashes to 0. Records equal under the generated
        // member-wise equality always have the same Id, so they still hash alike. Records that
        // differ only in other members land in the same bucket.
        public override int GetHashCode() => Id?.GetHashCode() ?? 0;

        /// <summary>The armor mastery profile at a level, or null when out of range / unset.</summary>
        public ArmorMasteryProfile? ArmorMasteryAt(int level) =>
            ArmorMasteryLevels is { Length: > 0 } && level >= 1 && level <= ArmorMasteryLevels.Length ? ArmorMasteryLevels[level - 1] : null;

        /// <summary>The weapon mastery profile at a level, or null when out of range / unset.</summary>
        public WeaponMasteryProfile? WeaponMasteryAt(int level) =>
            WeaponMasteryLevels is { Length: > 0 } && level >= 1 && level <= WeaponMasteryLevels.Length ? WeaponMasteryLevels[level - 1] : null;

        /// <summary>The stack cap: the number of authored stack levels, else MaxStacks.</summary>
        public int EffectiveMaxStacks => StackLevels is { Length: > 0 } ? StackLevels.Length : MaxStacks;

        /// <summary>The stack level for a stack count (clamped to the authored range), or null when none are authored.</summary>
        public StackLevel? StackLevelAt(int stacks) =>
            StackLevels is { Length: > 0 } s ? s[Math.Clamp(stacks, 1, s.Length) - 1] : null;

        /// <summary>The authored maximum level (1 = an unleveled skill).</summary>
        public int MaxLevel => Levels is { Length: > 0 } ? Levels.Length : 1;

        /// <summary>The name at a level, falling back to the group's Name when unset.</summary>
        public string NameAt(int level)
        {
            // Lvl is null for level 0, for a level above Levels.Length, or when Levels is null or
            // empty, so the null-conditional yields a null name in those cases.
            string n = Lvl(level)?.Name;
            // Unlike DescriptionAt, an empty level name also falls back here, so a level cannot
            // blank out the skill's name.
            return string.IsNullOrEmpty(n) ? Name : n;
        }

        /// <summary>The level's overrides, or null when the level is out of range / in an unleveled group.</summary>
        private SkillLevel Lvl(int level) =>
            Levels is { Length: > 0 } && level >= 1 && level <= Levels.Length ? Levels[level - 1] : null;

        /// <summary>True when any level carries a name.</summary>
        public bool HasLevelNames => Levels is { Length: > 0 } && Array.Exists(Levels, l => !string.IsNullOrEmpty(l.Name));

        /// <summary>The level's power, falling back to the group's base power.</summary>
        public int PowerAt(int level) => Lvl(level)?.Power ?? Power;

        /// <summary>Level flat power, falling back to the authored base Flat.</summary>
        public int FlatAt(int level) => Lvl(level)?.Flat ?? Flat;

        /// <summary>Level magic modifier, falling back to the authored base Mod.</summary>
        public float ModAt(int level) => Lvl(level)?.Mod ?? Mod;

        /// <summary>Resurrection's exp-kept fraction (base when no level entry applies).</summary>
        public float ResExpPctAt(int level) => Lvl(level)?.ResExpPct ?? ResExpPct;

        /// <summary>Buff duration at a level, falling back to the skill's base duration.</summary>
        public int DurationTicksAt(int level)
        {
            // A missing level becomes 0 here, so the single positive test below covers both "no
            // level entry" and "level left unset".
            int duration = Lvl(level)?.DurationTicks ?? 0;
            // Zero or negative level durations fall back. For example, level 3 with DurationTicks
            // 0 and a base of 600 returns 600, while a level value of 900 returns 900.
            return duration > 0 ? duration : DurationTicks;
        }

        /// <summary>Per-cast reagent count at a level, falling back to the skill's base count.</summary>
        public int ConsumableAmountAt(int level)
        {
            // Same missing-or-unset collapse to 0 as in DurationTicksAt.
            int amount = Lvl(level)?.ConsumableAmount ?? 0;
            // Any non-positive level amount falls back, so a level can raise or lower the reagent
            // count but cannot make it zero.
            return amount > 0 ? amount : ConsumableAmount;
        }

        /// <summary>Level cooldown, falling back to the skill's base reuse delay.</summary>
        public int CooldownTicksAt(int level)
        {
            // A missing level reads as 0 and so takes the base below.
            int cooldown = Lvl(level)?.CooldownTicks ?? 0;
            // A level cannot author a zero cooldown, because 0 falls back to CooldownTicks. Only
            // positive values override.
            return cooldown > 0 ? cooldown : CooldownTicks;
        }

        /// <summary>Resurrection's HP-kept fraction (the level's, else the base, else 30%).</summary>
        public float ResHpPctAt(int level)
        {
            // The first tier is the level's own fraction; a missing level gives 0 and drops to the
            // next tier.
            float hp = Lvl(level)?.ResHpPct ?? 0f;
            // Only a positive level fraction is taken.
            if (hp > 0f) return hp;
            // The last tier applies when both the level and the base are non-positive. A skill
            // with no ResHpPct anywhere revives at 0.3, while a base of 0.5 with an unset level
            // gives 0.5.
            return ResHpPct > 0f ? ResHpPct : 0.3f;
        }

        /// <summary>
        /// The level's physical damage terms: the flat value (else the power) and the
        /// modifier (else 1).
        /// </summary>
        public (int Flat, float Power) PhysDamageAt(int level) =>
            (FlatAt(level) > 0 ? FlatAt(level) : PowerAt(level),
             ModAt(level) > 0f ? ModAt(level) : 1f);

        /// <summary>
        /// The level's magic damage terms: (Flat, Mod) when the level's Mod is set,
        /// else (0, Power).
        /// </summary>
        public (int Flat, float Power) MagicDamageAt(int level) =>
            ModAt(level) > 0f ? (FlatAt(level), ModAt(level)) : (0, PowerAt(level));

        /// <summary>Raw effect magnitudes at a level, falling back to the skill's base magnitudes.</summary>
        public EffectMagnitude[] MagnitudesAt(int level) =>
            Lvl(level)?.Magnitudes ?? Magnitudes;

        /// <summary>Level child buffs, falling back to the skill's base buff hierarchy.</summary>
        public string[] ChildBuffsAt(int level) => Lvl(level)?.ChildBuffs ?? ChildBuffs;

        /// <summary>Level covered buff keys, falling back to the skill's base exclusivity set.</summary>
        public string[] CoveredKeysAt(int level) => Lvl(level)?.CoveredKeys ?? CoveredKeys;
        // Unlike CooldownTicksAt, this uses a plain null fallback: whatever a present level holds,
        // including 0, is returned instead of the base MpCost.
        public int MpCostAt(int level) => Lvl(level)?.MpCost ?? MpCost;
        // The pattern fails for a missing level and for a level value of 0 or below, and either
        // case returns the base MpPerSecond.
        public int MpPerSecondAt(int level) => Lvl(level)?.MpPerSecond is int mp and > 0 ? mp : MpPerSecond;
        // Same positive-only override as MpPerSecondAt.
        public int HpPerSecondAt(int level) => Lvl(level)?.HpPerSecond is int hp and > 0 ? hp : HpPerSecond;

        /// <summary>HP cost at a skill level; a negative level answer falls back to
        /// the base.</summary>
        public int HpCostAt(int level) { var h = Lvl(level)?.HpCost ?? HpCost; return h >= 0 ? h : HpCost; }

        /// <summary>Per-cast SP upkeep at a level, falling back to the skill's base (SpCost).</summary>
        public int SpCostAt(int level) => Lvl(level)?.SpCost ?? SpCost;
        // There is no base gold cost, so an unleveled skill or an out-of-range level always
        // answers 0.
        public int GoldCostAt(int level) => Lvl(level)?.GoldCost ?? 0;

        /// <summary>The level's passive — a level may swap or grow it; the base passive stands in otherwise.</summary>
        public PassiveEffect? PassiveAt(int level) => Lvl(level)?.Passive ?? Passive;

        /// <summary>Every passive a level grants: the primary PassiveAt (swap semantics
        /// for primaries) followed by the additive ExtraPassives.</summary>
        public System.Collections.Generic.IEnumerable<PassiveEffect> PassivesAt(int level)
        {
            // The primary passive is the level's own when present, else the base Passive; nothing
            // is yielded when both are null.
            if (PassiveAt(level) is PassiveEffect p) yield return p;
            // A level's ExtraPassives array replaces the base array wholesale rather than adding
            // to it. A level with an empty, non-null array therefore yields no extras even when
            // the base has some.
            var extra = Lvl(level)?.ExtraPassives ?? ExtraPassives;
            // Extras follow the primary in authored order, and the method yields nothing at all
            // when neither a primary nor extras exist.
            if (extra != null) foreach (var e in extra) yield return e;
        }

        // Only a null level description falls back. An empty string on a level is returned as is,
        // unlike NameAt, which also treats empty as unset.
        public string DescriptionAt(int level) => Lvl(level)?.Description ?? Description;

        /// <summary>The rung's drop rates — its own, else the spell's base Rewards block.</summary>
        public RewardRates RewardsAt(int level) => Lvl(level)?.Rewards ?? Rewards;

        /// <summary>Taunt power at a level, falling back to the base.</summary>
        public int TauntPowerAt(int level) => Lvl(level)?.TauntPower is int t && t > 0 ? t : TauntPower;

        // Zero means unset here, but a negative level value is kept, so a level can override the
        // base with a negative resistance.
        public float CcResistMagicalAt(int level)
        {
            // A missing level reads as 0 and thus falls back below.
            float value = Lvl(level)?.CcResistMagical ?? 0f;
            // Exact comparison with 0f; any non-zero level value, positive or negative, wins over
            // the base.
            return value == 0f ? CcResistMagical : value;
        }

        // Amount of the learning reagent at a level.
        public int LearnConsumableAmountAt(int level)
        {
            // A missing level reads as 0 so it takes the base.
            int amount = Lvl(level)?.LearnConsumableAmount ?? 0;
            // Only positive level amounts override; 0 or below uses LearnConsumableAmount.
            return amount > 0 ? amount : LearnConsumableAmount;
        }

        // The pattern fails for a missing level, so it falls back, and a non-positive level range
        // does too.
        public float BlinkRangeAt(int level) =>
            Lvl(level)?.BlinkRange is float range && range > 0f ? range : BlinkRange;

        // A level dispel count of 0 or below uses the base DispelCount.
        public int DispelCountAt(int level) => Lvl(level)?.DispelCount is int count && count > 0 ? count : DispelCount;

        /// <summary>Per-level DoT power — 0 falls back to the base DotPower.</summary>
        public int DotPowerAt(int level) => Lvl(level)?.DotPower is int p && p > 0 ? p : DotPower;

        /// <summary>A buff's Heal Power bonus at a level — the level's own value, else the
        /// authored base.</summary>
        public int HealPowerFlatAt(int level) => (Lvl(level)?.HealPowerFlat ?? 0) is int f && f != 0 ? f : BuffHealPowerFlat;
        // Any non-zero level percentage overrides, including a negative one; only 0 falls back to
        // BuffHealPowerPct.
        public float HealPowerPctAt(int level) => (Lvl(level)?.HealPowerPct ?? 0f) is float p && p != 0f ? p : BuffHealPowerPct;
        /// <summary>The heal-received mod at a level — the level's own value, else the
        /// authored base.</summary>
        public float HealReceivedPctAt(int level) => (Lvl(level)?.HealReceivedPct ?? 0f) is float p && p != 0f ? p : BuffHealReceivedPct;
        // Non-zero override: a negative level accuracy is kept, and only 0 or a missing level uses
        // BuffMagicAccuracy.
        public float MagicAccuracyAt(int level) => (Lvl(level)?.MagicAccuracy ?? 0f) is float a && a != 0f ? a : BuffMagicAccuracy;
        // Non-zero override with the same rule as MagicAccuracyAt.
        public float SkillEvadeChanceAt(int level) => (Lvl(level)?.SkillEvadeChance ?? 0f) is float e && e != 0f ? e : SkillEvadeChance;
        // There is no fallback to the base Rank; a missing level answers 0, and a present level
        // answers its own Rank whatever it is.
        public int AuthoredRankAt(int level) => Lvl(level)?.Rank ?? 0;
        // The level's count, else the base count — never below 1.
        public int StacksPerCastAt(int level) => Math.Max(1, Lvl(level)?.StacksPerCast is int n && n != 0 ? n : StacksPerCast);
        // Unlike CcResistMagicalAt, this override is positive-only.
        public float CcResistPhysicalAt(int level)
        {
            // A missing level reads as 0.
            float value = Lvl(level)?.CcResistPhysical ?? 0f;
            // A negative level value falls back to CcResistPhysical here, whereas the magical
            // counterpart would keep it.
            return value > 0f ? value : CcResistPhysical;
        }
        // Non-zero override: negative level values are kept, and only 0 uses the base.
        public float PhysicalResistPctAt(int level) => (Lvl(level)?.PhysicalResistPct ?? 0f) is float p && p != 0f ? p : PhysicalResistPct;
        // Non-zero override, so a level can author a negative regen percentage.
        public float HpRegenPerSecondPctAt(int level) => (Lvl(level)?.HpRegenPerSecondPct ?? 0f) is float p && p != 0f ? p : HpRegenPerSecondPct;
        // Non-zero override with the same rule as HpRegenPerSecondPctAt.
        public float MpRegenPerSecondPctAt(int level) => (Lvl(level)?.MpRegenPerSecondPct ?? 0f) is float p && p != 0f ? p : MpRegenPerSecondPct;
        // Positive-only override. The base defaults to 1, so a level left at 0 leaves the landing
        // modifier at the base.
        public float DebuffLandModAt(int level) => Lvl(level)?.DebuffLandMod is float l && l > 0f ? l : DebuffLandMod;
        // Positive-only override; a zero or negative level value uses MagicCritDamage.
        public float MagicCritDamageAt(int level) => (Lvl(level)?.MagicCritDamage ?? 0f) is float c && c > 0f ? c : MagicCritDamage;
        // Positive-only override.
        public float MagicCritDamageDebuffAt(int level) => (Lvl(level)?.MagicCritDamageDebuff ?? 0f) is float p && p > 0f ? p : MagicCritDamageDebuff;
        // Positive-only override; a missing level fails the pattern and uses the base.
        public float CritRatePenaltyAt(int level) => Lvl(level)?.CritRatePenalty is float p && p > 0f ? p : CritRatePenalty;
        // Positive-only override with the same rule as CritRatePenaltyAt.
        public float CritDamagePenaltyAt(int level) => Lvl(level)?.CritDamagePenalty is float p && p > 0f ? p : CritDamagePenalty;
        // Positive-only override.
        public float MagicCritRatePenaltyAt(int level) =>
            Lvl(level)?.MagicCritRatePenalty is float p && p > 0f ? p : MagicCritRatePenalty;
        // Positive-only override.
        public float MagicCritRateDebuffAt(int level) =>
            Lvl(level)?.MagicCritRateDebuff is float p && p > 0f ? p : MagicCritRateDebuff;

        // Per-level overrides of the recovery-cost / speed family — each falls back
        // to the base when its level answer is 0.
        public float PhysMpCostPctAt(int level) => (Lvl(level)?.PhysMpCostPct ?? 0f) is float p && p != 0f ? p : PhysMpCostPct;
        // Non-zero override with the same rule as PhysMpCostPctAt.
        public float MagicMpCostPctAt(int level) => (Lvl(level)?.MagicMpCostPct ?? 0f) is float p && p != 0f ? p : MagicMpCostPct;
        // Non-zero override; negative level values are kept.
        public float PhysCooldownPctAt(int level) => (Lvl(level)?.PhysCooldownPct ?? 0f) is float p && p != 0f ? p : PhysCooldownPct;
        // Non-zero override; negative level values are kept.
        public float BlowRatePctAt(int level) => (Lvl(level)?.BlowRatePct ?? 0f) is float p && p != 0f ? p : BlowRatePct;
        // Non-zero override; a missing level fails the pattern and uses the base.
        public float MoveSpeedPenaltyPctAt(int level) =>
            Lvl(level)?.MoveSpeedPenaltyPct is float p && p != 0f ? p : MoveSpeedPenaltyPct;
        // Non-zero override; negative level values are kept.
        public float WeaponVulnerabilityPctAt(int level) =>
            Lvl(level)?.WeaponVulnerabilityPct is float p && p != 0f ? p : WeaponVulnerabilityPct;
        // Non-zero override, so a level cannot switch a base proc chance off by authoring 0.
        public float ProcChanceAt(int level) => Lvl(level)?.ProcChance is float p && p != 0f ? p : ProcChance;
        // Non-zero override; negative level values are kept.
        public float MagicCooldownPctAt(int level) => (Lvl(level)?.MagicCooldownPct ?? 0f) is float p && p != 0f ? p : MagicCooldownPct;
        // Non-zero override; negative level values are kept.
        public float CastTimePctAt(int level) => (Lvl(level)?.CastTimePct ?? 0f) is float p && p != 0f ? p : CastTimePct;
        // Positive-only override; a level cap of 0 or below uses the base DispelMaxLevel.
        public int DispelMaxLevelAt(int level) => Lvl(level)?.DispelMaxLevel is int p && p > 0 ? p : DispelMaxLevel;
        // Range / CastTicks / burst radius overrides, each falling back to the base.
        public float RangeAt(int level) => Lvl(level)?.Range is float r && r > 0f ? r : Range;
        // Positive-only override, so a level cannot make a cast instant with 0 when the base has a
        // cast time.
        public int CastTicksAt(int level) => Lvl(level)?.CastTicks is int c && c > 0 ? c : CastTicks;
        // Positive-only override; a non-positive level radius keeps the base AreaRadius.
        public float AreaRadiusAt(int level) => Lvl(level)?.AreaRadius is float a && a > 0f ? a : AreaRadius;

        /// <summary>
        /// Threat value of a healing spell: power per second of cast time (at least one
        /// second) × targets × 10; 0 when power or targets are not positive.
        /// </summary>
        public static float SupportThreat(int power, int castTicks, int targets)
        {
            // Guards against a zero or negative score.
            if (power <= 0 || targets <= 0) return 0f;
            // Treats 10 ticks as a second and floors the time at one second, so fast casts do not
            // inflate threat. A 5-tick cast counts as 1 second, not 0.5.
            float seconds = Math.Max(1f, castTicks / 10f);
            // Worked example: power 300, castTicks 25, targets 2. That gives 2.5 seconds, then 300
            // / 2.5 = 120, then × 10 × 2 = 2400.
            return power / seconds * 10f * targets;
        }

        /// <summary>
        /// Threat value of an ally support buff: grant level × 20 × targets; 0 when either
        /// is not positive.
        /// </summary>
        public static float BuffThreat(int grantLevel, int targets)
        {
            // A non-positive level or target count scores 0.
            if (grantLevel <= 0 || targets <= 0) return 0f;
            // Grows linearly in both inputs. Grant level 3 on 4 targets gives 3 × 20 × 4 = 240.
            return grantLevel * 20f * targets;
        }

        /// <summary>
        /// Sum an effect's magnitude at a skill level (falls back to the base magnitudes
        /// when no level entry applies).
        /// </summary>
        public float MagnitudeOf(SkillEffect effect, ModifierMode mode, int level = 1)
        {
            // A level's magnitude array replaces the base one entirely. A level with an empty,
            // non-null array sums to 0 even when the base has matching entries.
            var src = Lvl(level)?.Magnitudes ?? Magnitudes;
            // With no magnitudes authored anywhere, the sum is 0.
            if (src == null) return 0;
            // The sum starts at 0, so having no matching entries also returns 0.
            float v = 0;
            // Entries must match both the effect and the mode, and duplicates add up. Two matching
            // entries worth 5 and 3 give 8, while an entry with the same effect but another mode
            // is skipped.
            foreach (var m in src)
                if (m.Effect == effect && m.Mode == mode) v += m.Value;
            // The default level of 1 means that, for a leveled skill, callers omitting the level
            // read level 1's magnitudes rather than the base.
            return v;
        }
    }
}
