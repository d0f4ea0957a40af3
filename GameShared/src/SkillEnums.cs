/*
 * The enums a skill definition is made of: its effect flags, category, targeting and gates, how it is
 * delivered on screen, and how a combat line came out. Where the client and the server spell one
 * outcome or category two ways, the second spelling is an alias of the first.
 */
using System;

namespace Game.Shared;

/// <summary>Effect flags; tested with bitwise masks.</summary>
[Flags]
public enum SkillEffect { None = 0, PhysicalDamage = 1, ContestCc = 2, AnyDebuff = 4 }

/// <summary>Spell is the same value as Magic.</summary>
public enum SkillCategory { Physical, WeaponAttack, Magic, Heal, Buff, Debuff, Spell = Magic }

public enum TargetMode { SelfOrTarget, Self, Target }

public enum DebuffSchool { None, Physical, Magical }

/// <summary>
/// Weapon types as bits: Sfx reads a blade from (value &amp; 21), so Sword1H, Sword2H and Dagger are
/// the edged ones. The shared pools' names and the preview's swords alias the listed types.
/// </summary>
public enum WeaponType
{
    None = 0, Sword1H = 1, Blunt1H = 2, Sword2H = 4, Blunt2H = 8, Dagger = 16, Bow = 32,
    Sword = Sword1H, Blunt = Blunt1H, Dual = Dagger, WardenSword = Sword2H, StealthSword = Sword1H,
}

public enum WeaponHands { Any, OneHanded, TwoHanded }

[Flags]
public enum ArmorWeights { None = 0, Heavy = 1, Light = 2, Robe = 4 }

public enum ShieldGate { Any, Required, Forbidden }

public enum TargetCondition { None }

public enum DotKind { None }

/// <summary>How a skill shows; Auto lets SkillFxRules decide from the skill.</summary>
public enum SkillFx { Auto, None, Immediate, Projectile, Arrow, Beam, Slash }

public enum ModifierMode { Flat, Percent }

/// <summary>
/// How one combat line came out. The client's two readers spell five outcomes differently; those
/// names are aliases of one member each.
/// </summary>
public enum CombatOutcome
{
    Hit, Miss, Critical, Blocked, Mended, Recharged, Affected, Kill, Dead, Fizzled,
    DeathTouched, PetTouched, Error,
    Crit = Critical, Block = Blocked, Heal = Mended, Mana = Recharged, BuffApplied = Affected,
}

public enum AreaEffectKind { Damage, Heal }
