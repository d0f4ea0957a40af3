/*
 * Holds an equipment passive as one immutable value whose positional parameters all default to
 * zero, false or ArmorWeights.None, so a caller names only the bonuses a passive grants and leaves
 * every other field neutral. Because the readonly record struct has init-only properties, a
 * variant is made with a with-expression, which returns an altered copy and leaves the source
 * unchanged. Equality is the compiler-generated member-by-member comparison across every
 * parameter, including the shield and armour requirements. Hashing is overridden below, so
 * anything that keys dictionaries or sets by a passive uses a value that sees only part of the
 * state. The generated ToString writes each property name and value in declaration order.
 */
namespace Game.Shared
{
    /// <summary>
    /// Equipment passive.
    /// Construct with named arguments: e.g.
    ///     new PassiveEffect(PhysAtkPct: 0.10f)
    /// </summary>
    public readonly record struct PassiveEffect(
        // ---- Required ----
        bool RequiresShield       = false,
        ArmorWeights RequiredArmor = ArmorWeights.None,

        // ---- % max-pool ----
        float MaxHpPct            = 0, // character_equipment_enchantments.buff_max_hp
        float MaxMpPct            = 0, // character_equipment_enchantments.buff_max_mp

        // buff_max_hp | value
        int   MaxHp               = 0,
        // buff_max_mp | value
        int   MaxMp               = 0,
                                    
        // buff_defence | value  
        int   Defence             = 0,
        // buff_magic_defence | value   
        int   MagicDefence        = 0,

        // buff_defence | value (%)
        float DefencePct          = 0,
        // buff_magic_defence | value (%)
        float MagicDefencePct     = 0,

        // buff_attack | value
        int   Attack              = 0,
        // buff_attack | value (%)
        float AttackPct           = 0,
        // buff_physique | value
        int   PhysAtk             = 0,

        // buff_magic_attack | value
        int   MagAtk              = 0,
        // Derived from `buff_physique | percentage`
        float PhysAtkPct          = 0,
        
        // Derived from `buff_magic_attack | percentage`
        float MagAtkPct           = 0,

        // buff_evasion | value
        int   Evasion             = 0, 
        // buff_accuracy | value
        int   Accuracy            = 0, 
        
        // buff_physical_critical | rate
        float CritRate            = 0,
        // buff_physical_critical | magnitude
        float CritDamage          = 0,
        // buff_magic_critical | rate
        float MagicCritRate       = 0,
        // buff_magic_critical | magnitude
        float MagicCritDamage     = 0,
        // buff_crit_damage_bonus | rate
        float CritDamageFlat      = 0, 
        // buff_physical_blow | rate
        float BlowRate            = 0,
        // buff_physical_blow_resist | rate
        float BlowResist          = 0,
        // buff_hp_regen | value, rate 
        float HpRegen             = 0,
        // buff_mp_regen | value, rate 
        float MpRegen             = 0,
        // buff_hp_regen | rate 
        float HpRegenPct          = 0,
        // buff_mp_regen | rate
        float MpRegenPct          = 0,

        float MpRegenRunMult      = 0,
        float MpRegenWalkMult     = 0,
        float MpRegenStandMult    = 0,

        // buff_stat_con | value (sitting only)
        float HpRegenSitting      = 0,
        // buff_stat_wit | value (sitting only)
        float MpRegenSitting      = 0,

        // buff_accuracy | rate
        float AtkSpeedPct         = 0, 
        // buff_magic_attack_speed | rate
        float CastSpeedPct        = 0, 
        // buff_move_speed | rate
        float MoveSpeedPct        = 0, 
        float CooldownPct         = 0,

        float CritRateResist      = 0,
        float CritDmgResist       = 0,
        // buff_archery_resist | percentage
        float BowResist           = 0,
        float MagicResist         = 0,
        float BlockChancePct      = 0,
        float BlockReductionPct   = 0,
        float BowRange            = 0,

        int   CleaveTargets       = 0,
        float CleaveRadius        = 0,
        int   InterruptPower      = 0,
        float InterruptResist     = 0,
        float MeleeVamp           = 0,
        float SpellVamp           = 0,
        float ManaVamp            = 0,

        float PveSkillDamagePct   = 0,
        float PveMagicDamagePct   = 0,
        float PveBasicDamagePct   = 0,
        float PvpSkillDamagePct   = 0,
        float PvpMagicDamagePct   = 0,
        float PvpBasicDamagePct   = 0,
        float CancelResistPct     = 0,
        // buff_evasion_floor | magnitude
        float EvadeFloor          = 0,
        // buff_hit_enable | magnitude
        float HitFloor            = 0,
        // buff_fail_magic | magnitude Negative — lower = fewer casts fail.
        float MagicFailMod        = 0,
        // buff_fail_magic_self | magnitude Negative = bigger own fail rate.
        float MagicFailSelfMult   = 0,
        // buff_cast_cancel_resist | magnitude Negative — fewer casts cancelled by hit.
        float CastPenaltyMult     = 0,
        // buff_magic_add_cancel_resist | magnitude Negative = harder to cancel.
        float MagicPenaltyMult    = 0,
        float CastSpeedFlat       = 0,

        // Source: buff_stat_con | magnitude | percentage
        int   Con                 = 0,
        // Source: buff_stat_agi | magnitude | percentage
        int   Agi                 = 0,
        // Source: buff_stat_atk | magnitude | percentage
        int   Atk                 = 0,
        // Source: buff_stat_wit | magnitude | percentage
        int   Wit                 = 0,
        // Source: buff_stat_spt | magnitude | percentage
        int   Spt                 = 0,
                                  
        int   HealPowerFlat       = 0,
        float HealPowerPct        = 0,
        int   HealReceivedFlat    = 0,
        float HealReceivedPct     = 0,

        float SkillEvadeChance    = 0,

        float PhysSkillReflectChance = 0,
        float PhysSkillReflectPct    = 0,
        float DebuffReflectChance       = 0,
        float DebuffReflectPhysChance    = 0,
        float DebuffReflectMagicChance = 0,

        float CcResistMagical     = 0,
        float CcResistPhysical    = 0,
        float PhysMpCostPct       = 0,
        float MagicMpCostPct      = 0,
        float MagicEvasion        = 0,
        float MagicAccuracy       = 0,

        float PvpDamageTakenPct   = 0,
        int   WhispSlots          = 0,
        float DoubleDamageRate    = 0,
        float DoubleDurationRate  = 0,
        float CooldownResetRate   = 0)
    {
        // Hashes only the two max-pool percentages and the five base stats, and leaves the other
        // fields of the record out of the hash. Equality still compares every field, and each
        // hashed field is also compared there, so any two equal passives always produce the same
        // hash. For example, two passives with MaxHpPct 0.05 and Con 3 and nothing else set are
        // equal and hash alike. A passive that differs only by Attack 5 versus Attack 10, or only
        // by RequiresShield, is unequal but gets the same hash, because none of those fields is in
        // the tuple. Hashed collections then fall back on the full Equals to tell such values
        // apart.
        public override int GetHashCode() =>
            (MaxHpPct, MaxMpPct, Con, Agi, Atk, Wit, Spt).GetHashCode();
    }
}
