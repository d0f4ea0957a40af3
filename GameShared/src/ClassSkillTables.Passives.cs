/*
 * Builds three fixed passive-skill catalogues and hands each one to ClassSkills.RegisterFourth
 * once for every entry in Races, so all eleven listed races end up with matching Warlord, Magus
 * and Lightbringer lists. All three methods run the same loop: take a race, build a new array of
 * ClassSkill rows in place, and register it under that race and one Discipline. The only thing the
 * methods share is the Races array, which none of them changes. None of them reads back what it
 * registered, and none depends on another having run first.
 */
namespace Game.Shared;

/// <summary>
/// Catalogues of the 4th-transfer (class) passives held in the data-driven <see cref="ClassSkills"/>
/// registry: Warlord, Magus and Lightbringer. Each catalogue is registered field-for-field
/// identically for every base race.
/// </summary>
public static partial class ClassSkillTables
{
    /// <summary>The base races each 4th-class catalogue is folded onto.</summary>
    private static readonly Race[] PathRaces =
    {
        Race.HumanFighter, Race.HumanMystic, Race.ElfFighter, Race.ElfMystic,
        Race.DarkElfFighter, Race.DarkElfMystic, Race.OrcFighter, Race.OrcMystic,
        Race.DwarfFighter, Race.KamaelMale, Race.KamaelFemale,
    };

    /// <summary>Warlord passives, levels 76–90, for every base race.</summary>
    private static void PassivesWarAoe4th()
    {
        // Walks the eleven entries of Races in declaration order, so RegisterFourth is called
        // eleven times with Discipline.Warlord. All three methods loop over this same array. A
        // race added to Races therefore gets all three catalogues, and a race left out of it gets
        // none of them from here. In the Warlord rows, some names appear only in certain groups.
        // heavy_vitality appears at 76, 80 and 85, with third values 7, 8 and 9. rogue_evasion
        // appears at 76, 80 and 86, with third values 6, 7 and 8. Extending either one means
        // adding a row to the right group.
        foreach (Race race in PathRaces)
        {
            // The array initializer is inside the loop body, so each race gets its own new array
            // and its own ClassSkill objects rather than one shared list. Rows are grouped by the
            // second argument, 76 through 90, and sorted by name within each group. For each name,
            // the third argument rises strictly from one group to the next; light_armor_mastery,
            // for example, goes from 52 at 76 up to 66 at 90. Every row in a group shares one
            // fourth argument. It is non-zero only for 76–79 (2150000, 3120000, 4830000, 22700000)
            // and is 0 from 80 on. The last argument is always null.
            ClassSkills.RegisterFourth(race, Discipline.Warlord, new[]
            {
                new ClassSkill("fighter_critical_dmg_mastery", 76, 44, 2150000, 500000, null),
                new ClassSkill("heavy_armor_mastery", 76, 43, 2150000, 250000, null),
                new ClassSkill("heavy_vitality", 76, 7, 2150000, 250000, null),
                new ClassSkill("light_armor_mastery", 76, 52, 2150000, 250000, null),
                new ClassSkill("rogue_evasion", 76, 6, 2150000, 250000, null),
                new ClassSkill("weapon_mastery", 76, 82, 2150000, 500000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 77, 45, 3120000, 500000, null),
                new ClassSkill("heavy_armor_mastery", 77, 45, 3120000, 500000, null),
                new ClassSkill("light_armor_mastery", 77, 53, 3120000, 500000, null),
                new ClassSkill("weapon_mastery", 77, 83, 3120000, 500000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 78, 47, 4830000, 500000, null),
                new ClassSkill("heavy_armor_mastery", 78, 46, 4830000, 500000, null),
                new ClassSkill("light_armor_mastery", 78, 54, 4830000, 500000, null),
                new ClassSkill("weapon_mastery", 78, 84, 4830000, 500000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 79, 48, 22700000, 500000, null),
                new ClassSkill("heavy_armor_mastery", 79, 47, 22700000, 500000, null),
                new ClassSkill("light_armor_mastery", 79, 55, 22700000, 500000, null),
                new ClassSkill("weapon_mastery", 79, 86, 22700000, 500000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 80, 50, 0, 2500000, null),
                new ClassSkill("heavy_armor_mastery", 80, 50, 0, 1300000, null),
                new ClassSkill("heavy_vitality", 80, 8, 0, 1300000, null),
                new ClassSkill("light_armor_mastery", 80, 56, 0, 1300000, null),
                new ClassSkill("rogue_evasion", 80, 7, 0, 1300000, null),
                new ClassSkill("weapon_mastery", 80, 87, 0, 2500000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 81, 52, 0, 3800000, null),
                new ClassSkill("heavy_armor_mastery", 81, 51, 0, 3800000, null),
                new ClassSkill("light_armor_mastery", 81, 57, 0, 3800000, null),
                new ClassSkill("weapon_mastery", 81, 88, 0, 3800000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 82, 54, 0, 5000000, null),
                new ClassSkill("heavy_armor_mastery", 82, 53, 0, 5000000, null),
                new ClassSkill("light_armor_mastery", 82, 58, 0, 5000000, null),
                new ClassSkill("weapon_mastery", 82, 90, 0, 5000000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 83, 57, 0, 7500000, null),
                new ClassSkill("heavy_armor_mastery", 83, 54, 0, 7500000, null),
                new ClassSkill("light_armor_mastery", 83, 59, 0, 7500000, null),
                new ClassSkill("weapon_mastery", 83, 91, 0, 7500000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 84, 59, 0, 15000000, null),
                new ClassSkill("heavy_armor_mastery", 84, 55, 0, 15000000, null),
                new ClassSkill("light_armor_mastery", 84, 60, 0, 15000000, null),
                new ClassSkill("weapon_mastery", 84, 93, 0, 15000000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 85, 62, 0, 25000000, null),
                new ClassSkill("heavy_armor_mastery", 85, 58, 0, 16700000, null),
                new ClassSkill("heavy_vitality", 85, 9, 0, 16700000, null),
                new ClassSkill("light_armor_mastery", 85, 61, 0, 16700000, null),
                new ClassSkill("weapon_mastery", 85, 94, 0, 25000000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 86, 64, 0, 37500000, null),
                new ClassSkill("heavy_armor_mastery", 86, 59, 0, 25000000, null),
                new ClassSkill("light_armor_mastery", 86, 62, 0, 25000000, null),
                new ClassSkill("rogue_evasion", 86, 8, 0, 25000000, null),
                new ClassSkill("weapon_mastery", 86, 95, 0, 37500000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 87, 66, 0, 50000000, null),
                new ClassSkill("heavy_armor_mastery", 87, 60, 0, 50000000, null),
                new ClassSkill("light_armor_mastery", 87, 63, 0, 50000000, null),
                new ClassSkill("weapon_mastery", 87, 96, 0, 50000000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 88, 68, 0, 50000000, null),
                new ClassSkill("heavy_armor_mastery", 88, 61, 0, 50000000, null),
                new ClassSkill("light_armor_mastery", 88, 64, 0, 50000000, null),
                new ClassSkill("weapon_mastery", 88, 97, 0, 50000000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 89, 71, 0, 50000000, null),
                new ClassSkill("heavy_armor_mastery", 89, 63, 0, 50000000, null),
                new ClassSkill("light_armor_mastery", 89, 65, 0, 50000000, null),
                new ClassSkill("weapon_mastery", 89, 98, 0, 50000000, null),

                new ClassSkill("fighter_critical_dmg_mastery", 90, 73, 0, 50000000, null),
                new ClassSkill("heavy_armor_mastery", 90, 64, 0, 50000000, null),
                new ClassSkill("light_armor_mastery", 90, 66, 0, 50000000, null),
                new ClassSkill("weapon_mastery", 90, 99, 0, 50000000, null),
            });
        }
    }

    /// <summary>Magus passives, levels 76–90, for every base race.</summary>
    private static void PassivesNuker4th()
    {
        // Same loop as the Warlord method, this time registering the Magus catalogue once per race
        // in Races. The Magus and Lightbringer catalogues look alike but are not identical. Magus
        // has mana_recovery rows at 80 and 85, with third values 17 and 18, and Lightbringer has
        // none. The fourth arguments for groups 76–79 also differ: Magus uses 2380000, 3400000,
        // 4640000 and 24800000. Rows copied from one method to the other therefore need checking
        // group by group, not just by name.
        foreach (Race race in PathRaces)
        {
            // Several names appear only in some groups. mp_capacity appears at 76, 78, 81, 83, 86,
            // 88 and 90, with third values rising from 9 to 15. mp_cost_mastery appears at 78, 81
            // and 86, with values 1, 2 and 3. magic_resistance appears only at 86, with value 8.
            // As in Warlord, the fourth argument is 0 from 80 on and the last argument is null.
            // anti_magic and spellcaster_weapon_mastery carry the largest fifth argument in each
            // group, for example 1000000 against 333000 at 76. The two match each other in every
            // group except 86, where anti_magic and magic_resistance are 37500000 and
            // spellcaster_weapon_mastery is 75000000.
            ClassSkills.RegisterFourth(race, Discipline.Magus, new[]
            {
                new ClassSkill("anti_magic", 76, 35, 2380000, 1000000, null),
                new ClassSkill("mage_armor_mastery", 76, 21, 2380000, 333000, null),
                new ClassSkill("mdef_mastery", 76, 1, 2380000, 333000, null),
                new ClassSkill("mp_capacity", 76, 9, 2380000, 333000, null),
                new ClassSkill("spellcaster_weapon_mastery", 76, 34, 2380000, 1000000, null),

                new ClassSkill("anti_magic", 77, 37, 3400000, 1000000, null),
                new ClassSkill("mage_armor_mastery", 77, 22, 3400000, 500000, null),
                new ClassSkill("mdef_mastery", 77, 2, 3400000, 500000, null),
                new ClassSkill("spellcaster_weapon_mastery", 77, 36, 3400000, 1000000, null),

                new ClassSkill("anti_magic", 78, 38, 4640000, 1000000, null),
                new ClassSkill("mage_armor_mastery", 78, 23, 4640000, 250000, null),
                new ClassSkill("mdef_mastery", 78, 3, 4640000, 250000, null),
                new ClassSkill("mp_capacity", 78, 10, 4640000, 250000, null),
                new ClassSkill("mp_cost_mastery", 78, 1, 4640000, 250000, null),
                new ClassSkill("spellcaster_weapon_mastery", 78, 38, 4640000, 1000000, null),

                new ClassSkill("anti_magic", 79, 39, 24800000, 1000000, null),
                new ClassSkill("mage_armor_mastery", 79, 24, 24800000, 500000, null),
                new ClassSkill("mdef_mastery", 79, 4, 24800000, 500000, null),
                new ClassSkill("spellcaster_weapon_mastery", 79, 40, 24800000, 1000000, null),

                new ClassSkill("anti_magic", 80, 40, 0, 5000000, null),
                new ClassSkill("mage_armor_mastery", 80, 25, 0, 1700000, null),
                new ClassSkill("mana_recovery", 80, 17, 0, 1700000, null),
                new ClassSkill("mdef_mastery", 80, 5, 0, 1700000, null),
                new ClassSkill("spellcaster_weapon_mastery", 80, 42, 0, 5000000, null),

                new ClassSkill("anti_magic", 81, 42, 0, 7500000, null),
                new ClassSkill("mage_armor_mastery", 81, 26, 0, 1900000, null),
                new ClassSkill("mdef_mastery", 81, 6, 0, 1900000, null),
                new ClassSkill("mp_capacity", 81, 11, 0, 1900000, null),
                new ClassSkill("mp_cost_mastery", 81, 2, 0, 1900000, null),
                new ClassSkill("spellcaster_weapon_mastery", 81, 44, 0, 7500000, null),

                new ClassSkill("anti_magic", 82, 43, 0, 10000000, null),
                new ClassSkill("mage_armor_mastery", 82, 27, 0, 5000000, null),
                new ClassSkill("mdef_mastery", 82, 7, 0, 5000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 82, 46, 0, 10000000, null),

                new ClassSkill("anti_magic", 83, 44, 0, 15000000, null),
                new ClassSkill("mage_armor_mastery", 83, 28, 0, 5000000, null),
                new ClassSkill("mdef_mastery", 83, 8, 0, 5000000, null),
                new ClassSkill("mp_capacity", 83, 12, 0, 5000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 83, 48, 0, 15000000, null),

                new ClassSkill("anti_magic", 84, 46, 0, 30000000, null),
                new ClassSkill("mage_armor_mastery", 84, 29, 0, 15000000, null),
                new ClassSkill("mdef_mastery", 84, 9, 0, 15000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 84, 50, 0, 30000000, null),

                new ClassSkill("anti_magic", 85, 48, 0, 50000000, null),
                new ClassSkill("mage_armor_mastery", 85, 30, 0, 16700000, null),
                new ClassSkill("mana_recovery", 85, 18, 0, 16700000, null),
                new ClassSkill("mdef_mastery", 85, 10, 0, 16700000, null),
                new ClassSkill("spellcaster_weapon_mastery", 85, 52, 0, 50000000, null),

                new ClassSkill("anti_magic", 86, 50, 0, 37500000, null),
                new ClassSkill("mage_armor_mastery", 86, 31, 0, 18800000, null),
                new ClassSkill("magic_resistance", 86, 8, 0, 37500000, null),
                new ClassSkill("mdef_mastery", 86, 11, 0, 18800000, null),
                new ClassSkill("mp_capacity", 86, 13, 0, 18800000, null),
                new ClassSkill("mp_cost_mastery", 86, 3, 0, 18800000, null),
                new ClassSkill("spellcaster_weapon_mastery", 86, 54, 0, 75000000, null),

                new ClassSkill("anti_magic", 87, 52, 0, 100000000, null),
                new ClassSkill("mage_armor_mastery", 87, 32, 0, 50000000, null),
                new ClassSkill("mdef_mastery", 87, 12, 0, 50000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 87, 56, 0, 100000000, null),

                new ClassSkill("anti_magic", 88, 53, 0, 100000000, null),
                new ClassSkill("mage_armor_mastery", 88, 33, 0, 33300000, null),
                new ClassSkill("mdef_mastery", 88, 13, 0, 33300000, null),
                new ClassSkill("mp_capacity", 88, 14, 0, 33300000, null),
                new ClassSkill("spellcaster_weapon_mastery", 88, 58, 0, 100000000, null),

                new ClassSkill("anti_magic", 89, 55, 0, 100000000, null),
                new ClassSkill("mage_armor_mastery", 89, 34, 0, 50000000, null),
                new ClassSkill("mdef_mastery", 89, 14, 0, 50000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 89, 60, 0, 100000000, null),

                new ClassSkill("anti_magic", 90, 58, 0, 100000000, null),
                new ClassSkill("mage_armor_mastery", 90, 35, 0, 33300000, null),
                new ClassSkill("mdef_mastery", 90, 15, 0, 33300000, null),
                new ClassSkill("mp_capacity", 90, 15, 0, 33300000, null),
                new ClassSkill("spellcaster_weapon_mastery", 90, 62, 0, 100000000, null),
            });
        }
    }

    /// <summary>Lightbringer passives, levels 76–90, for every base race.</summary>
    private static void PassivesHealer4th()
    {
        // Same loop again, registering the Lightbringer catalogue once per race in Races. Its
        // fourth arguments for groups 76–79 are 1830000, 3470000, 4030000 and 25200000. Compared
        // with Magus, these are lower at 76 and 78 (1830000 against 2380000) but higher at 77 and
        // 79 (25200000 against 24800000). So the two sets of values do not follow a simple offset
        // or ratio. Every row in a group still shares one fourth value, and from 80 on it is 0,
        // just as in the other two catalogues.
        foreach (Race race in PathRaces)
        {
            // Lightbringer differs from Magus only in groups 76–79, 80 and 85. It has no
            // mana_recovery rows, so groups 80 and 85 hold four rows instead of five. In those two
            // groups, mage_armor_mastery and mdef_mastery carry fifth arguments of 2500000 and
            // 25000000, where Magus has 1700000 and 16700000. Everywhere else the rows match Magus
            // argument for argument. This includes the third-value progressions, such as
            // spellcaster_weapon_mastery rising from 34 to 62 in steps of two and anti_magic
            // rising from 35 to 58. Any change to a shared row has to be made in both methods to
            // keep them aligned.
            ClassSkills.RegisterFourth(race, Discipline.Lightbringer, new[]
            {
                new ClassSkill("anti_magic", 76, 35, 1830000, 1000000, null),
                new ClassSkill("mage_armor_mastery", 76, 21, 1830000, 333000, null),
                new ClassSkill("mdef_mastery", 76, 1, 1830000, 333000, null),
                new ClassSkill("mp_capacity", 76, 9, 1830000, 333000, null),
                new ClassSkill("spellcaster_weapon_mastery", 76, 34, 1830000, 1000000, null),

                new ClassSkill("anti_magic", 77, 37, 3470000, 1000000, null),
                new ClassSkill("mage_armor_mastery", 77, 22, 3470000, 500000, null),
                new ClassSkill("mdef_mastery", 77, 2, 3470000, 500000, null),
                new ClassSkill("spellcaster_weapon_mastery", 77, 36, 3470000, 1000000, null),

                new ClassSkill("anti_magic", 78, 38, 4030000, 1000000, null),
                new ClassSkill("mage_armor_mastery", 78, 23, 4030000, 250000, null),
                new ClassSkill("mdef_mastery", 78, 3, 4030000, 250000, null),
                new ClassSkill("mp_capacity", 78, 10, 4030000, 250000, null),
                new ClassSkill("mp_cost_mastery", 78, 1, 4030000, 250000, null),
                new ClassSkill("spellcaster_weapon_mastery", 78, 38, 4030000, 1000000, null),

                new ClassSkill("anti_magic", 79, 39, 25200000, 1000000, null),
                new ClassSkill("mage_armor_mastery", 79, 24, 25200000, 500000, null),
                new ClassSkill("mdef_mastery", 79, 4, 25200000, 500000, null),
                new ClassSkill("spellcaster_weapon_mastery", 79, 40, 25200000, 1000000, null),

                new ClassSkill("anti_magic", 80, 40, 0, 5000000, null),
                new ClassSkill("mage_armor_mastery", 80, 25, 0, 2500000, null),
                new ClassSkill("mdef_mastery", 80, 5, 0, 2500000, null),
                new ClassSkill("spellcaster_weapon_mastery", 80, 42, 0, 5000000, null),

                new ClassSkill("anti_magic", 81, 42, 0, 7500000, null),
                new ClassSkill("mage_armor_mastery", 81, 26, 0, 1900000, null),
                new ClassSkill("mdef_mastery", 81, 6, 0, 1900000, null),
                new ClassSkill("mp_capacity", 81, 11, 0, 1900000, null),
                new ClassSkill("mp_cost_mastery", 81, 2, 0, 1900000, null),
                new ClassSkill("spellcaster_weapon_mastery", 81, 44, 0, 7500000, null),

                new ClassSkill("anti_magic", 82, 43, 0, 10000000, null),
                new ClassSkill("mage_armor_mastery", 82, 27, 0, 5000000, null),
                new ClassSkill("mdef_mastery", 82, 7, 0, 5000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 82, 46, 0, 10000000, null),

                new ClassSkill("anti_magic", 83, 44, 0, 15000000, null),
                new ClassSkill("mage_armor_mastery", 83, 28, 0, 5000000, null),
                new ClassSkill("mdef_mastery", 83, 8, 0, 5000000, null),
                new ClassSkill("mp_capacity", 83, 12, 0, 5000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 83, 48, 0, 15000000, null),

                new ClassSkill("anti_magic", 84, 46, 0, 30000000, null),
                new ClassSkill("mage_armor_mastery", 84, 29, 0, 15000000, null),
                new ClassSkill("mdef_mastery", 84, 9, 0, 15000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 84, 50, 0, 30000000, null),

                new ClassSkill("anti_magic", 85, 48, 0, 50000000, null),
                new ClassSkill("mage_armor_mastery", 85, 30, 0, 25000000, null),
                new ClassSkill("mdef_mastery", 85, 10, 0, 25000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 85, 52, 0, 50000000, null),

                new ClassSkill("anti_magic", 86, 50, 0, 37500000, null),
                new ClassSkill("mage_armor_mastery", 86, 31, 0, 18800000, null),
                new ClassSkill("magic_resistance", 86, 8, 0, 37500000, null),
                new ClassSkill("mdef_mastery", 86, 11, 0, 18800000, null),
                new ClassSkill("mp_capacity", 86, 13, 0, 18800000, null),
                new ClassSkill("mp_cost_mastery", 86, 3, 0, 18800000, null),
                new ClassSkill("spellcaster_weapon_mastery", 86, 54, 0, 75000000, null),

                new ClassSkill("anti_magic", 87, 52, 0, 100000000, null),
                new ClassSkill("mage_armor_mastery", 87, 32, 0, 50000000, null),
                new ClassSkill("mdef_mastery", 87, 12, 0, 50000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 87, 56, 0, 100000000, null),

                new ClassSkill("anti_magic", 88, 53, 0, 100000000, null),
                new ClassSkill("mage_armor_mastery", 88, 33, 0, 33300000, null),
                new ClassSkill("mdef_mastery", 88, 13, 0, 33300000, null),
                new ClassSkill("mp_capacity", 88, 14, 0, 33300000, null),
                new ClassSkill("spellcaster_weapon_mastery", 88, 58, 0, 100000000, null),

                new ClassSkill("anti_magic", 89, 55, 0, 100000000, null),
                new ClassSkill("mage_armor_mastery", 89, 34, 0, 50000000, null),
                new ClassSkill("mdef_mastery", 89, 14, 0, 50000000, null),
                new ClassSkill("spellcaster_weapon_mastery", 89, 60, 0, 100000000, null),

                new ClassSkill("anti_magic", 90, 58, 0, 100000000, null),
                new ClassSkill("mage_armor_mastery", 90, 35, 0, 33300000, null),
                new ClassSkill("mdef_mastery", 90, 15, 0, 33300000, null),
                new ClassSkill("mp_capacity", 90, 15, 0, 33300000, null),
                new ClassSkill("spellcaster_weapon_mastery", 90, 62, 0, 100000000, null),
            });
        }
    }
}
