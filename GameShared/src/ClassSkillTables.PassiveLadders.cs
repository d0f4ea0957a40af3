/*
 * Builds the passive-skill ladders for every class path and registers them with ClassSkills, one
 * copy per race. RegisterPassiveLadders is the single entry point and calls one builder per class
 * path, grouped as first-tier base classes, then second-tier archetypes, then third- and
 * fourth-tier disciplines. Each builder walks the shared Races array and passes the same list of
 * ClassSkill entries for every race, so all races end up with identical ladders. First and second
 * tiers go through ClassSkills.Register, keyed by base class plus an optional archetype. The
 * third-tier ladders go through ClassSkills.RegisterThird, keyed by a Discipline instead. The only
 * shared state is the static Races array that every builder iterates.
 */
namespace Game.Shared;

/// <summary>
/// Class passive ladders (every race shares the same table).
/// </summary>
public static partial class ClassSkillTables
{
    /// <summary>
    /// Every builder loops over this array, so it alone decides which races receive ladders: a race
    /// added here gets every class ladder below, and a race left out gets none. With the five
    /// entries listed, each builder makes five Register or RegisterThird calls.
    /// </summary>
    private static readonly Race[] LadderRaces =
    {
        Race.Human, Race.Elf, Race.DarkElf, Race.Dwarf, Race.Orc,
    };

    /// <summary>
    /// Fills the registry by running each path builder exactly once, in tier order. A path whose
    /// builder is not called here gets no passive skills registered, because nothing else in this
    /// part of the class invokes the builders.
    /// </summary>
    private static void RegisterPassiveLadders()
    {
        // The two first-tier builders register against a base class with a null archetype, so
        // their ladders cover a character before any archetype is chosen.
        PassivesFighter1st();
        PassivesMage1st();
        // Second-tier builders pass the same base class as their first-tier counterpart plus an
        // archetype, so Fighter covers Tank, Warrior and Rogue and Mage covers Nuker and Healer.
        PassivesTank2nd();
        PassivesWarrior2nd();
        PassivesRogue2nd();
        PassivesNuker2nd();
        PassivesCleric2nd();
        // From here on the ladders are keyed by a Discipline through RegisterThird rather than by
        // base class and archetype.
        PassivesTank3rd();
        PassivesWarrior3rd();
        PassivesWarAoe3rd();
        PassivesNuker3rd();
        PassivesHealer3rd();
        PassivesBuffer3rd();
        PassivesDual3rd();
        PassivesArcher3rd();
        PassivesTank4th();
        PassivesWarrior4th();
        PassivesWarAoe4th();
        PassivesNuker4th();
        PassivesHealer4th();
        PassivesBuffer4th();
        PassivesDual4th();
        PassivesArcher4th();
    }

    /// <summary>
    /// Registers the Fighter ladder with no archetype. Each ClassSkill gives a skill id, the
    /// character level at which it opens, the skill level granted and a cost. Entries are grouped
    /// by character level and sorted by skill id within each group. For example, weapon_mastery
    /// climbs from level 1 at character level 5 for 42, to level 2 at 10 for 304, to level 3 at 15
    /// for 1020.
    /// </summary>
    private static void PassivesFighter1st()
    {
        // The array literal sits inside the loop, so each race receives its own new array and
        // ClassSkill objects rather than one shared instance.
        foreach (var race in LadderRaces)
        {
            // Passing null as the archetype keys this ladder to the base class alone, which is how
            // the first tier is told apart from the archetype ladders registered below.
            ClassSkills.Register(race, BaseClass.Fighter, null, new[]
            {
                new ClassSkill("heavy_armor_mastery", 5, 1, 42, null, null),
                new ClassSkill("light_armor_mastery", 5, 1, 42, null, null),
                new ClassSkill("strength_mastery", 5, 1, 42, null, null),
                new ClassSkill("weapon_mastery", 5, 1, 42, null, null),
                new ClassSkill("heavy_armor_mastery", 10, 2, 304, null, null),
                new ClassSkill("light_armor_mastery", 10, 2, 304, null, null),
                new ClassSkill("weapon_mastery", 10, 2, 304, null, null),
                new ClassSkill("heavy_armor_mastery", 15, 3, 1020, null, null),
                new ClassSkill("light_armor_mastery", 15, 3, 1020, null, null),
                new ClassSkill("rogue_evasion", 15, 1, 1020, null, null),
                new ClassSkill("weapon_mastery", 15, 3, 1020, null, null),
            });
        }
    }

    /// <summary>
    /// Registers the Mage ladder with no archetype, opening at character levels 7 and 14 instead of
    /// the Fighter's 5, 10 and 15. Skill ids such as weapon_mastery and anti_magic are shared with
    /// the fighter ladders, so one id can appear in ladders for several paths at different levels
    /// and costs.
    /// </summary>
    private static void PassivesMage1st()
    {
        foreach (var race in LadderRaces)
        {
            ClassSkills.Register(race, BaseClass.Mage, null, new[]
            {
                new ClassSkill("anti_magic", 7, 1, 241, null, null),
                new ClassSkill("mage_armor_mastery", 7, 1, 241, null, null),
                new ClassSkill("anti_magic", 14, 2, 1870, null, null),
                new ClassSkill("mage_armor_mastery", 14, 2, 1870, null, null),
                new ClassSkill("spellcaster_weapon_mastery", 14, 1, 1870, null, null),
                new ClassSkill("weapon_mastery", 14, 1, 1870, null, null),
            });
        }
    }

    /// <summary>
    /// Registers the Fighter Tank ladder at character levels 20, 24, 28, 32 and 36. Skill levels
    /// can jump by more than one between rows: heavy_armor_mastery goes 5, 8, 11, 12, 15 across
    /// those five character levels. Within each character level every entry here shares one cost,
    /// rising from 4090 at 20 to 26500 at 36.
    /// </summary>
    private static void PassivesTank2nd()
    {
        foreach (var race in LadderRaces)
        {
            // The rank numbers here carry on from the first-tier Fighter ladder:
            // heavy_armor_mastery was level 3 at character level 15 there and is level 5 at 20
            // here.
            ClassSkills.Register(race, BaseClass.Fighter, Archetype.Tank, new[]
            {
                new ClassSkill("anti_magic", 20, 4, 4090, null, null),
                new ClassSkill("heavy_armor_mastery", 20, 5, 4090, null, null),
                new ClassSkill("tank_crit_resist", 20, 1, 4090, null, null),
                new ClassSkill("tank_defence_mastery", 20, 1, 4090, null, null),
                new ClassSkill("weapon_mastery", 20, 4, 4090, null, null),
                new ClassSkill("anti_magic", 24, 5, 7240, null, null),
                new ClassSkill("heavy_armor_mastery", 24, 8, 7240, null, null),
                new ClassSkill("weapon_mastery", 24, 5, 7240, null, null),
                new ClassSkill("anti_magic", 28, 6, 11800, null, null),
                new ClassSkill("heavy_armor_mastery", 28, 11, 11800, null, null),
                new ClassSkill("weapon_mastery", 28, 6, 11800, null, null),
                new ClassSkill("anti_magic", 32, 8, 18100, null, null),
                new ClassSkill("heavy_armor_mastery", 32, 12, 18100, null, null),
                new ClassSkill("weapon_mastery", 32, 8, 18100, null, null),
                new ClassSkill("anti_magic", 36, 10, 26500, null, null),
                new ClassSkill("heavy_armor_mastery", 36, 15, 26500, null, null),
                new ClassSkill("mp_regeneration", 36, 12, 26500, null, null),
                new ClassSkill("weapon_mastery", 36, 11, 26500, null, null),
            });
        }
    }

    /// <summary>
    /// Registers the Fighter Warrior ladder on the same 20 to 36 steps as the Tank, with a cost
    /// shared per character level: 2140, 3790, 6180, 9480 and 13900. Not every skill appears at
    /// every step. For example, blunt_cleave is listed only at 20, 28 and 36, at levels 1, 2 and 3,
    /// and hp_regeneration only at 24 and 32.
    /// </summary>
    private static void PassivesWarrior2nd()
    {
        foreach (var race in LadderRaces)
        {
            ClassSkills.Register(race, BaseClass.Fighter, Archetype.Warrior, new[]
            {
                new ClassSkill("blunt_cleave", 20, 1, 2140, null, null),
                new ClassSkill("fighter_accuracy", 20, 1, 2140, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 20, 1, 2140, null, null),
                new ClassSkill("heavy_armor_mastery", 20, 4, 2140, null, null),
                new ClassSkill("light_armor_mastery", 20, 6, 2140, null, null),
                new ClassSkill("rogue_evasion", 20, 2, 2140, null, null),
                new ClassSkill("strength_mastery", 20, 2, 2140, null, null),
                new ClassSkill("weapon_mastery", 20, 9, 2140, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 24, 2, 3790, null, null),
                new ClassSkill("heavy_armor_mastery", 24, 6, 3790, null, null),
                new ClassSkill("hp_regeneration", 24, 1, 3790, null, null),
                new ClassSkill("light_armor_mastery", 24, 8, 3790, null, null),
                new ClassSkill("rogue_evasion", 24, 4, 3790, null, null),
                new ClassSkill("weapon_mastery", 24, 11, 3790, null, null),
                new ClassSkill("blunt_cleave", 28, 2, 6180, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 28, 3, 6180, null, null),
                new ClassSkill("heavy_armor_mastery", 28, 7, 6180, null, null),
                new ClassSkill("light_armor_mastery", 28, 10, 6180, null, null),
                new ClassSkill("rogue_evasion", 28, 5, 6180, null, null),
                new ClassSkill("weapon_mastery", 28, 12, 6180, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 32, 5, 9480, null, null),
                new ClassSkill("heavy_armor_mastery", 32, 9, 9480, null, null),
                new ClassSkill("hp_regeneration", 32, 2, 9480, null, null),
                new ClassSkill("light_armor_mastery", 32, 12, 9480, null, null),
                new ClassSkill("weapon_mastery", 32, 14, 9480, null, null),
                new ClassSkill("blunt_cleave", 36, 3, 13900, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 36, 6, 13900, null, null),
                new ClassSkill("heavy_armor_mastery", 36, 10, 13900, null, null),
                new ClassSkill("light_armor_mastery", 36, 14, 13900, null, null),
                new ClassSkill("weapon_mastery", 36, 16, 13900, null, null),
            });
        }
    }

    /// <summary>
    /// Registers the Fighter Rogue ladder on the 20 to 36 steps. Most entries at a character level
    /// share one cost (2060, 3650, 5950, 9120, 13400), but the cost is read per entry: at character
    /// level 20 rogue_crit_resist carries 6250 while its neighbours carry 2060.
    /// </summary>
    private static void PassivesRogue2nd()
    {
        foreach (var race in LadderRaces)
        {
            // Some skills enter this ladder at a level above 1, such as fury_mastery at level 3
            // and mp_regeneration at level 3, both at character level 36. A ladder can therefore
            // hand out a skill level without listing the levels below it.
            ClassSkills.Register(race, BaseClass.Fighter, Archetype.Rogue, new[]
            {
                new ClassSkill("bow_mastery", 20, 1, 2060, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 20, 1, 2060, null, null),
                new ClassSkill("light_armor_mastery", 20, 4, 2060, null, null),
                new ClassSkill("rogue_bow_proficiency", 20, 1, 2060, null, null),
                new ClassSkill("rogue_crit_resist", 20, 1, 6250, null, null),
                new ClassSkill("rogue_critical_rate_mastery", 20, 1, 2060, null, null),
                new ClassSkill("rogue_evasion", 20, 3, 2060, null, null),
                new ClassSkill("weapon_mastery", 20, 5, 2060, null, null),
                new ClassSkill("bow_mastery", 24, 2, 3650, null, null),
                new ClassSkill("fighter_accuracy", 24, 1, 3650, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 24, 3, 3650, null, null),
                new ClassSkill("light_armor_mastery", 24, 5, 3650, null, null),
                new ClassSkill("rogue_evasion", 24, 5, 3650, null, null),
                new ClassSkill("weapon_mastery", 24, 7, 3650, null, null),
                new ClassSkill("bow_mastery", 28, 3, 5950, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 28, 4, 5950, null, null),
                new ClassSkill("light_armor_mastery", 28, 7, 5950, null, null),
                new ClassSkill("rogue_evasion", 28, 8, 5950, null, null),
                new ClassSkill("rogue_swift_mastery", 28, 1, 5950, null, null),
                new ClassSkill("weapon_mastery", 28, 10, 5950, null, null),
                new ClassSkill("bow_mastery", 32, 4, 9120, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 32, 7, 9120, null, null),
                new ClassSkill("light_armor_mastery", 32, 9, 9120, null, null),
                new ClassSkill("weapon_mastery", 32, 12, 9120, null, null),
                new ClassSkill("bow_mastery", 36, 5, 13400, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 36, 9, 13400, null, null),
                new ClassSkill("fury_mastery", 36, 3, 13400, null, null),
                new ClassSkill("hp_regeneration", 36, 5, 13400, null, null),
                new ClassSkill("light_armor_mastery", 36, 11, 13400, null, null),
                new ClassSkill("mp_regeneration", 36, 3, 13400, null, null),
                new ClassSkill("weapon_mastery", 36, 15, 13400, null, null),
            });
        }
    }

    /// <summary>
    /// Registers the Mage Nuker ladder on five-level steps, 20, 25, 30 and 35, with costs of 2760,
    /// 5550, 9920 and 16300. Several skills skip a step: magic_resistance is listed at 20 and 30
    /// only, going from level 1 to level 3, and mp_capacity goes from 1 at 20 to 2 at 30.
    /// </summary>
    private static void PassivesNuker2nd()
    {
        foreach (var race in LadderRaces)
        {
            ClassSkills.Register(race, BaseClass.Mage, Archetype.Nuker, new[]
            {
                new ClassSkill("anti_magic", 20, 3, 2760, null, null),
                new ClassSkill("cooldown_mastery", 20, 1, 2760, null, null),
                new ClassSkill("mage_armor_mastery", 20, 3, 2760, null, null),
                new ClassSkill("magic_resistance", 20, 1, 2760, null, null),
                new ClassSkill("mana_recovery", 20, 1, 2760, null, null),
                new ClassSkill("mp_capacity", 20, 1, 2760, null, null),
                new ClassSkill("spellcaster_weapon_mastery", 20, 2, 2760, null, null),
                new ClassSkill("weapon_mastery", 20, 3, 2760, null, null),
                new ClassSkill("anti_magic", 25, 4, 5550, null, null),
                new ClassSkill("cast_speed_mastery", 25, 1, 5550, null, null),
                new ClassSkill("mage_armor_mastery", 25, 4, 5550, null, null),
                new ClassSkill("mana_recovery", 25, 2, 5550, null, null),
                new ClassSkill("mp_regeneration", 25, 1, 5550, null, null),
                new ClassSkill("spellcaster_weapon_mastery", 25, 3, 5550, null, null),
                new ClassSkill("weapon_mastery", 25, 4, 5550, null, null),
                new ClassSkill("anti_magic", 30, 5, 9920, null, null),
                new ClassSkill("mage_armor_mastery", 30, 5, 9920, null, null),
                new ClassSkill("magic_resistance", 30, 3, 9920, null, null),
                new ClassSkill("mana_recovery", 30, 3, 9920, null, null),
                new ClassSkill("mp_capacity", 30, 2, 9920, null, null),
                new ClassSkill("spellcaster_weapon_mastery", 30, 4, 9920, null, null),
                new ClassSkill("weapon_mastery", 30, 5, 9920, null, null),
                new ClassSkill("anti_magic", 35, 7, 16300, null, null),
                new ClassSkill("hp_regeneration", 35, 1, 16300, null, null),
                new ClassSkill("mage_armor_mastery", 35, 6, 16300, null, null),
                new ClassSkill("mana_recovery", 35, 4, 16300, null, null),
                new ClassSkill("mp_regeneration", 35, 2, 16300, null, null),
                new ClassSkill("spellcaster_weapon_mastery", 35, 5, 16300, null, null),
                new ClassSkill("weapon_mastery", 35, 6, 16300, null, null),
            });
        }
    }

    /// <summary>
    /// Registers the Mage Healer ladder on the same 20, 25, 30 and 35 steps and with the same skill
    /// levels as the Nuker for the skills both share. It has no mana_recovery rows, and its costs
    /// are lower, for example 1890 against 2760 at character level 20.
    /// </summary>
    private static void PassivesCleric2nd()
    {
        foreach (var race in LadderRaces)
        {
            // At character level 20 the costs are mixed: cooldown_mastery, magic_resistance and
            // mp_capacity carry 1100 while the other entries carry 1890. Code reading a cost must
            // take it from the individual entry, not assume one cost per level.
            ClassSkills.Register(race, BaseClass.Mage, Archetype.Healer, new[]
            {
                new ClassSkill("anti_magic", 20, 3, 1890, null, null),
                new ClassSkill("cooldown_mastery", 20, 1, 1100, null, null),
                new ClassSkill("mage_armor_mastery", 20, 3, 1890, null, null),
                new ClassSkill("magic_resistance", 20, 1, 1100, null, null),
                new ClassSkill("mp_capacity", 20, 1, 1100, null, null),
                new ClassSkill("spellcaster_weapon_mastery", 20, 2, 1890, null, null),
                new ClassSkill("weapon_mastery", 20, 3, 1890, null, null),
                new ClassSkill("anti_magic", 25, 4, 2210, null, null),
                new ClassSkill("cast_speed_mastery", 25, 1, 2210, null, null),
                new ClassSkill("mage_armor_mastery", 25, 4, 2210, null, null),
                new ClassSkill("mp_regeneration", 25, 1, 2210, null, null),
                new ClassSkill("spellcaster_weapon_mastery", 25, 3, 2210, null, null),
                new ClassSkill("weapon_mastery", 25, 4, 2210, null, null),
                new ClassSkill("anti_magic", 30, 5, 3950, null, null),
                new ClassSkill("mage_armor_mastery", 30, 5, 3950, null, null),
                new ClassSkill("magic_resistance", 30, 3, 3950, null, null),
                new ClassSkill("mp_capacity", 30, 2, 3950, null, null),
                new ClassSkill("spellcaster_weapon_mastery", 30, 4, 3950, null, null),
                new ClassSkill("weapon_mastery", 30, 5, 3950, null, null),
                new ClassSkill("anti_magic", 35, 7, 6480, null, null),
                new ClassSkill("hp_regeneration", 35, 1, 6480, null, null),
                new ClassSkill("mage_armor_mastery", 35, 6, 6480, null, null),
                new ClassSkill("mp_regeneration", 35, 2, 6480, null, null),
                new ClassSkill("spellcaster_weapon_mastery", 35, 5, 6480, null, null),
                new ClassSkill("weapon_mastery", 35, 6, 6480, null, null),
            });
        }
    }

    /// <summary>
    /// Registers the Bulwark third-tier ladder, stepping every three character levels from 40 to 58
    /// and then every two from 58 to 74. Skill levels continue from the Tank ladder, for example
    /// heavy_armor_mastery at 15 at character level 36 goes to 17 at 40. Costs climb from 26800 at
    /// 40 to 488000 at 74, but some entries differ from the rest of their level: magic_resistance
    /// at 40 costs 7620, and mp_regeneration at 46 costs 27100 beside 27400.
    /// </summary>
    private static void PassivesTank3rd()
    {
        foreach (var race in LadderRaces)
        {
            // RegisterThird takes a race and a Discipline with no base class or archetype
            // argument, so this ladder is looked up by discipline alone.
            ClassSkills.RegisterThird(race, Discipline.Bulwark, new[]
            {
                new ClassSkill("anti_magic", 40, 12, 26800, null, null),
                new ClassSkill("heavy_armor_mastery", 40, 17, 26800, null, null),
                new ClassSkill("magic_resistance", 40, 1, 7620, null, null),
                new ClassSkill("mp_regeneration", 40, 14, 26800, null, null),
                new ClassSkill("tank_crit_resist", 40, 2, 7620, null, null),
                new ClassSkill("tank_defence_mastery", 40, 2, 7620, null, null),
                new ClassSkill("weapon_mastery", 40, 13, 26800, null, null),
                new ClassSkill("anti_magic", 43, 13, 27100, null, null),
                new ClassSkill("heavy_armor_mastery", 43, 18, 27100, null, null),
                new ClassSkill("weapon_mastery", 43, 16, 27100, null, null),
                new ClassSkill("anti_magic", 46, 15, 27400, null, null),
                new ClassSkill("heavy_armor_mastery", 46, 20, 27400, null, null),
                new ClassSkill("mp_regeneration", 46, 15, 27100, null, null),
                new ClassSkill("weapon_mastery", 46, 18, 27400, null, null),
                new ClassSkill("anti_magic", 49, 17, 27700, null, null),
                new ClassSkill("heavy_armor_mastery", 49, 22, 27700, null, null),
                new ClassSkill("weapon_mastery", 49, 20, 27700, null, null),
                new ClassSkill("anti_magic", 52, 20, 28000, null, null),
                new ClassSkill("heavy_armor_mastery", 52, 24, 28000, null, null),
                new ClassSkill("magic_resistance", 52, 3, 21700, null, null),
                new ClassSkill("weapon_mastery", 52, 23, 28000, null, null),
                new ClassSkill("anti_magic", 55, 23, 31400, null, null),
                new ClassSkill("heavy_armor_mastery", 55, 26, 31400, null, null),
                new ClassSkill("mp_regeneration", 55, 16, 31400, null, null),
                new ClassSkill("weapon_mastery", 55, 26, 31400, null, null),
                new ClassSkill("anti_magic", 58, 25, 38600, null, null),
                new ClassSkill("heavy_armor_mastery", 58, 27, 38600, null, null),
                new ClassSkill("tank_defence_mastery", 58, 3, 38600, null, null),
                new ClassSkill("weapon_mastery", 58, 28, 38600, null, null),
                new ClassSkill("anti_magic", 60, 27, 69300, null, null),
                new ClassSkill("heavy_armor_mastery", 60, 29, 69300, null, null),
                new ClassSkill("tank_crit_resist", 60, 3, 69300, null, null),
                new ClassSkill("weapon_mastery", 60, 29, 69300, null, null),
                new ClassSkill("anti_magic", 62, 29, 82500, null, null),
                new ClassSkill("heavy_armor_mastery", 62, 31, 82500, null, null),
                new ClassSkill("magic_resistance", 62, 4, 82500, null, null),
                new ClassSkill("weapon_mastery", 62, 32, 82500, null, null),
                new ClassSkill("anti_magic", 64, 31, 98100, null, null),
                new ClassSkill("heavy_armor_mastery", 64, 32, 98100, null, null),
                new ClassSkill("mp_regeneration", 64, 17, 98100, null, null),
                new ClassSkill("weapon_mastery", 64, 34, 98100, null, null),
                new ClassSkill("anti_magic", 66, 34, 155000, null, null),
                new ClassSkill("heavy_armor_mastery", 66, 34, 155000, null, null),
                new ClassSkill("weapon_mastery", 66, 36, 155000, null, null),
                new ClassSkill("anti_magic", 68, 36, 183000, null, null),
                new ClassSkill("heavy_armor_mastery", 68, 36, 183000, null, null),
                new ClassSkill("weapon_mastery", 68, 39, 183000, null, null),
                new ClassSkill("anti_magic", 70, 38, 202000, null, null),
                new ClassSkill("heavy_armor_mastery", 70, 37, 202000, null, null),
                new ClassSkill("magic_resistance", 70, 5, 202000, null, null),
                new ClassSkill("weapon_mastery", 70, 41, 202000, null, null),
                new ClassSkill("anti_magic", 72, 41, 333000, null, null),
                new ClassSkill("heavy_armor_mastery", 72, 39, 333000, null, null),
                new ClassSkill("mp_regeneration", 72, 18, 333000, null, null),
                new ClassSkill("weapon_mastery", 72, 45, 333000, null, null),
                new ClassSkill("anti_magic", 74, 45, 488000, null, null),
                new ClassSkill("heavy_armor_mastery", 74, 40, 488000, null, null),
                new ClassSkill("weapon_mastery", 74, 47, 488000, null, null),
            });
        }
    }
}
