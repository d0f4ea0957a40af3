/*
 * The enums that name who a character or NPC is: race, gender, base class, archetype, the third-class
 * disciplines, NPC roles and ranks, and what kind of entity a world object is. Race keeps Human first,
 * since the zero value is the human default the client's look tables use.
 */
namespace Game.Shared;

/// <summary>Playable races, then the race-and-path names the older passive tables are keyed by.</summary>
public enum Race
{
    Human, Elf, Demon, DarkElf, Dwarf, Orc,
    HumanFighter, HumanMystic, ElfFighter, ElfMystic, DarkElfFighter, DarkElfMystic,
    OrcFighter, OrcMystic, DwarfFighter, KamaelMale, KamaelFemale,
}

public enum Gender { Male, Female }

public enum BaseClass { Fighter, Mage }

/// <summary>Second-class archetypes; null stands for the first-class table.</summary>
public enum Archetype { Tank, Warrior, Rogue, Nuker, Healer, Ranger, SpellBow }

/// <summary>Third-class specialisations.</summary>
public enum Discipline
{
    Bulwark, Vanguard, Ravager, Warlord, Magus, Lightbringer, Warchanter,
    Nullblade, Phantom, Venomweaver, Sharpshooter, Trapper, Hunter,
}

/// <summary>What an NPC does; any role not listed in NpcRanks ranks as a Commoner.</summary>
public enum NpcRole { Anvil, Teleporter, ClassChange, SkillReset, Buffer, CraftMaster, QuestGiver, Merchant }

public enum NpcRank { Object, Commoner, Artisan, Master, Knight, Archmage }

/// <summary>What a world entity is. Monster is the same value as Mob.</summary>
public enum EntityKind { Player, Mob, Npc, Monster = Mob }

/// <summary>How a character stands; the zero value is not Sit.</summary>
public enum MoveState { Stand, Walk, Run, Sit }
