/*
 * One level's overrides of a skill, read by SkillDef's per-level accessors. Every member is unset by
 * default (0, null or an empty string), and SkillDef decides per accessor what counts as unset.
 */
namespace Game.Shared;

/// <summary>A skill level's authored values; SkillDef falls back to its base where these are unset.</summary>
public record SkillLevel
{
    public string Name { get; init; }
    public string Description { get; init; }
    public int Power { get; init; }
    public int Flat { get; init; }
    public float Mod { get; init; }
    public int DurationTicks { get; init; }
    public int ConsumableAmount { get; init; }
    public int CooldownTicks { get; init; }
    public int MpCost { get; init; }
    public int MpPerSecond { get; init; }
    public int HpPerSecond { get; init; }
    public int HpCost { get; init; }
    public int SpCost { get; init; }
    public int GoldCost { get; init; }
    public int TauntPower { get; init; }
    public int LearnConsumableAmount { get; init; }
    public int DispelCount { get; init; }
    public int DotPower { get; init; }
    public int HealPowerFlat { get; init; }
    public int Rank { get; init; }
    public int StacksPerCast { get; init; }
    public int DispelMaxLevel { get; init; }
    public int CastTicks { get; init; }
    public float ResExpPct { get; init; }
    public float ResHpPct { get; init; }
    public float CcResistMagical { get; init; }
    public float CcResistPhysical { get; init; }
    public float BlinkRange { get; init; }
    public float HealPowerPct { get; init; }
    public float HealReceivedPct { get; init; }
    public float MagicAccuracy { get; init; }
    public float SkillEvadeChance { get; init; }
    public float PhysicalResistPct { get; init; }
    public float HpRegenPerSecondPct { get; init; }
    public float MpRegenPerSecondPct { get; init; }
    public float DebuffLandMod { get; init; }
    public float MagicCritDamage { get; init; }
    public float MagicCritDamageDebuff { get; init; }
    public float CritRatePenalty { get; init; }
    public float CritDamagePenalty { get; init; }
    public float MagicCritRatePenalty { get; init; }
    public float MagicCritRateDebuff { get; init; }
    public float PhysMpCostPct { get; init; }
    public float MagicMpCostPct { get; init; }
    public float PhysCooldownPct { get; init; }
    public float BlowRatePct { get; init; }
    public float MoveSpeedPenaltyPct { get; init; }
    public float WeaponVulnerabilityPct { get; init; }
    public float ProcChance { get; init; }
    public float MagicCooldownPct { get; init; }
    public float CastTimePct { get; init; }
    public float Range { get; init; }
    public float AreaRadius { get; init; }
    public EffectMagnitude[] Magnitudes { get; init; }
    public string[] ChildBuffs { get; init; }
    public string[] CoveredKeys { get; init; }
    public PassiveEffect[] ExtraPassives { get; init; }
    /// <summary>Null leaves the skill's base passive in place.</summary>
    public PassiveEffect? Passive { get; init; }
    /// <summary>Null leaves the skill's base Rewards block in place.</summary>
    public RewardRates? Rewards { get; init; }
}

/// <summary>One authored magnitude of an effect in a mode; SkillDef.MagnitudeOf sums the matches.</summary>
public readonly record struct EffectMagnitude(SkillEffect Effect, ModifierMode Mode, float Value);

/// <summary>The effect a skill has at one stack count.</summary>
public record StackLevel(SkillEffect Effect);

/// <summary>One level of an armor mastery.</summary>
public record ArmorMasteryProfile(ArmorWeights Armor = ArmorWeights.None);

/// <summary>One level of a weapon mastery.</summary>
public record WeaponMasteryProfile(WeaponType Weapon = WeaponType.None);
