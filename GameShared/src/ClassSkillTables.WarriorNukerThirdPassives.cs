/*
 * Registers three fixed tables of third-tier passive skills, one each for the Ravager, Warlord and
 * Magus disciplines, for every value of the Race enum. Each private method walks the shared Races
 * array and passes ClassSkills.RegisterThird the race, the discipline and the same entry list, so
 * every race in a discipline gets identical data. All three tables share one layout: entries are
 * grouped by unlock level in ascending order, sorted alphabetically by skill name within a group,
 * and a skill reappears in a later group only with a higher skill level. Races is the only shared
 * state. It is filled by a static field initializer, so it is ready before any of the methods
 * runs.
 */
using System;

namespace Game.Shared;

public static partial class ClassSkillTables
{
    /// <summary>
    /// Enum.GetValues returns one element per declared Race name, ordered by underlying value, and
    /// its runtime type is Race[], so the cast succeeds. The array is built once per type
    /// initialization and shared by all three methods. Adding a member to Race extends every table
    /// to that race with no edit here. If two names alias the same number, that value appears twice
    /// and its race is registered twice. An enum with no members would leave every loop empty and
    /// register nothing. Because the field is readonly, the array reference cannot be reassigned,
    /// but its elements could still be overwritten.
    /// </summary>
    private static readonly Race[] EveryRace =
    (Race[])Enum.GetValues(typeof(Race));

    // ---------------------------------------------------------
    // Warrior 3rd follow-up passives.
    // ---------------------------------------------------------
    private static void PassivesWarrior3rd() {
        // RegisterThird is called once per race. The ClassSkill expressions sit inside the loop
        // body, so each iteration constructs a fresh params array and fresh ClassSkill objects. No
        // two races share an instance, and changing one race's entries cannot reach another
        // race's. Loop order follows the Races array, which is sorted by the enum's underlying
        // values.
        foreach (Race r in EveryRace) {
            // The Ravager table has 15 unlock groups: levels 40 to 58 in steps of 3, then 60 to 74
            // in steps of 2. Every entry in a group costs the same, with one exception at level
            // 40, where heavy_vitality, hp_regeneration and strength_mastery cost 13900 against
            // 14100 for the rest. A skill appears in a group only when its level rises there, and
            // the rise can exceed one. For example, hp_regeneration goes 3 at 40, 4 at 46, 6 at
            // 52, 7 at 58, 9 at 68 and 11 at 74. weapon_mastery appears in every group, climbing
            // by 4 up to 46 at level 52, then 49, 52, 56, 60, 64, 68, 71, 74 and 78, and ending at
            // 81 at level 74. fighter_accuracy appears only twice, at 46 with level 2 and at 52
            // with level 3. Keep the level-ascending, name-sorted order when inserting rows so the
            // table stays readable against the other two.
            ClassSkills.RegisterThird(r, Discipline.Ravager,
                new ClassSkill("fighter_critical_dmg_mastery", 40, 8, 14100, null),
                new ClassSkill("heavy_armor_mastery", 40, 13, 14100, null),
                new ClassSkill("heavy_vitality", 40, 1, 13900, null),
                new ClassSkill("hp_regeneration", 40, 3, 13900, null),
                new ClassSkill("light_armor_mastery", 40, 17, 14100, null),
                new ClassSkill("strength_mastery", 40, 3, 13900, null),
                new ClassSkill("weapon_mastery", 40, 30, 14100, null),
                new ClassSkill("fighter_critical_dmg_mastery", 43, 10, 17600, null),
                new ClassSkill("heavy_armor_mastery", 43, 14, 17600, null),
                new ClassSkill("light_armor_mastery", 43, 19, 17600, null),
                new ClassSkill("warrior_regeneration", 43, 1, 17600, null),
                new ClassSkill("weapon_mastery", 43, 34, 17600, null),
                new ClassSkill("fighter_accuracy", 46, 2, 21400, null),
                new ClassSkill("fighter_critical_dmg_mastery", 46, 12, 21400, null),
                new ClassSkill("heavy_armor_mastery", 46, 16, 21400, null),
                new ClassSkill("hp_regeneration", 46, 4, 21400, null),
                new ClassSkill("light_armor_mastery", 46, 22, 21400, null),
                new ClassSkill("weapon_mastery", 46, 38, 21400, null),
                new ClassSkill("fighter_critical_dmg_mastery", 49, 15, 22100, null),
                new ClassSkill("heavy_armor_mastery", 49, 19, 22100, null),
                new ClassSkill("light_armor_mastery", 49, 24, 22100, null),
                new ClassSkill("warrior_regeneration", 49, 2, 22100, null),
                new ClassSkill("weapon_mastery", 49, 42, 22100, null),
                new ClassSkill("fighter_accuracy", 52, 3, 33800, null),
                new ClassSkill("fighter_critical_dmg_mastery", 52, 18, 33800, null),
                new ClassSkill("heavy_armor_mastery", 52, 20, 33800, null),
                new ClassSkill("heavy_vitality", 52, 2, 33800, null),
                new ClassSkill("hp_regeneration", 52, 6, 33800, null),
                new ClassSkill("light_armor_mastery", 52, 25, 33800, null),
                new ClassSkill("strength_mastery", 52, 4, 33800, null),
                new ClassSkill("weapon_mastery", 52, 46, 33800, null),
                new ClassSkill("fighter_critical_dmg_mastery", 55, 21, 45500, null),
                new ClassSkill("heavy_armor_mastery", 55, 21, 45500, null),
                new ClassSkill("light_armor_mastery", 55, 26, 45500, null),
                new ClassSkill("warrior_regeneration", 55, 3, 45500, null),
                new ClassSkill("weapon_mastery", 55, 49, 45500, null),
                new ClassSkill("fighter_critical_dmg_mastery", 58, 23, 54200, null),
                new ClassSkill("heavy_armor_mastery", 58, 23, 54200, null),
                new ClassSkill("hp_regeneration", 58, 7, 54200, null),
                new ClassSkill("light_armor_mastery", 58, 28, 54200, null),
                new ClassSkill("weapon_mastery", 58, 52, 54200, null),
                new ClassSkill("fighter_critical_dmg_mastery", 60, 25, 96500, null),
                new ClassSkill("heavy_armor_mastery", 60, 24, 96500, null),
                new ClassSkill("heavy_vitality", 60, 3, 96500, null),
                new ClassSkill("light_armor_mastery", 60, 31, 96500, null),
                new ClassSkill("weapon_mastery", 60, 56, 96500, null),
                new ClassSkill("fighter_critical_dmg_mastery", 62, 27, 114000, null),
                new ClassSkill("heavy_armor_mastery", 62, 25, 114000, null),
                new ClassSkill("light_armor_mastery", 62, 35, 114000, null),
                new ClassSkill("warrior_regeneration", 62, 4, 114000, null),
                new ClassSkill("weapon_mastery", 62, 60, 114000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 64, 30, 135000, null),
                new ClassSkill("heavy_armor_mastery", 64, 28, 135000, null),
                new ClassSkill("heavy_vitality", 64, 4, 135000, null),
                new ClassSkill("light_armor_mastery", 64, 40, 135000, null),
                new ClassSkill("weapon_mastery", 64, 64, 135000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 66, 32, 210000, null),
                new ClassSkill("heavy_armor_mastery", 66, 30, 210000, null),
                new ClassSkill("light_armor_mastery", 66, 44, 210000, null),
                new ClassSkill("warrior_regeneration", 66, 5, 210000, null),
                new ClassSkill("weapon_mastery", 66, 68, 210000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 68, 34, 246000, null),
                new ClassSkill("heavy_armor_mastery", 68, 33, 246000, null),
                new ClassSkill("heavy_vitality", 68, 5, 246000, null),
                new ClassSkill("hp_regeneration", 68, 9, 246000, null),
                new ClassSkill("light_armor_mastery", 68, 48, 246000, null),
                new ClassSkill("weapon_mastery", 68, 71, 246000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 70, 37, 272000, null),
                new ClassSkill("heavy_armor_mastery", 70, 35, 272000, null),
                new ClassSkill("light_armor_mastery", 70, 49, 272000, null),
                new ClassSkill("warrior_regeneration", 70, 6, 272000, null),
                new ClassSkill("weapon_mastery", 70, 74, 272000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 72, 40, 449000, null),
                new ClassSkill("heavy_armor_mastery", 72, 38, 449000, null),
                new ClassSkill("heavy_vitality", 72, 6, 449000, null),
                new ClassSkill("light_armor_mastery", 72, 50, 449000, null),
                new ClassSkill("weapon_mastery", 72, 78, 449000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 74, 43, 658000, null),
                new ClassSkill("heavy_armor_mastery", 74, 40, 658000, null),
                new ClassSkill("hp_regeneration", 74, 11, 658000, null),
                new ClassSkill("light_armor_mastery", 74, 51, 658000, null),
                new ClassSkill("warrior_regeneration", 74, 7, 658000, null),
                new ClassSkill("weapon_mastery", 74, 81, 658000, null));
        }
    }

    // ---------------------------------------------------------
    // WarAoE 3rd follow-up passives.
    // ---------------------------------------------------------
    private static void PassivesWarAoe3rd() {
        // This loop has the same per-race pattern as the Ravager method, with a fresh entry set
        // built for each race. It registers under Discipline.Warlord.
        foreach (Race r in EveryRace) {
            // The Warlord table uses the same 15 unlock levels as the Ravager table. For most
            // shared skills it gives the same level at each step, for example heavy_armor_mastery
            // 13 at 40 through 40 at 74 and warrior_regeneration 1 at 43 through 7 at 74. It
            // differs in four ways. First, blunt_cleave rises one level per group from 4 at 40 to
            // 9 at 55 and does not appear after that. Second, weapon_mastery starts lower and
            // climbs more slowly, from 21 at 40 to 72 at 74. Third, fighter_accuracy appears once,
            // at 52 with level 2. Fourth, each group costs less than the matching Ravager group,
            // for example 17100 against 17600 at 43 and 630000 against 658000 at 74. At level 40
            // the three cheaper entries cost 13500, while the rest of that group costs 14100.
            ClassSkills.RegisterThird(r, Discipline.Warlord,
                new ClassSkill("blunt_cleave", 40, 4, 14100, null),
                new ClassSkill("fighter_critical_dmg_mastery", 40, 8, 14100, null),
                new ClassSkill("heavy_armor_mastery", 40, 13, 14100, null),
                new ClassSkill("heavy_vitality", 40, 1, 13500, null),
                new ClassSkill("hp_regeneration", 40, 3, 13500, null),
                new ClassSkill("light_armor_mastery", 40, 17, 14100, null),
                new ClassSkill("strength_mastery", 40, 3, 13500, null),
                new ClassSkill("weapon_mastery", 40, 21, 14100, null),
                new ClassSkill("blunt_cleave", 43, 5, 17100, null),
                new ClassSkill("fighter_critical_dmg_mastery", 43, 10, 17100, null),
                new ClassSkill("heavy_armor_mastery", 43, 14, 17100, null),
                new ClassSkill("light_armor_mastery", 43, 19, 17100, null),
                new ClassSkill("warrior_regeneration", 43, 1, 17100, null),
                new ClassSkill("weapon_mastery", 43, 24, 17100, null),
                new ClassSkill("blunt_cleave", 46, 6, 20700, null),
                new ClassSkill("fighter_critical_dmg_mastery", 46, 12, 20700, null),
                new ClassSkill("heavy_armor_mastery", 46, 16, 20700, null),
                new ClassSkill("hp_regeneration", 46, 4, 20700, null),
                new ClassSkill("light_armor_mastery", 46, 22, 20700, null),
                new ClassSkill("weapon_mastery", 46, 28, 20700, null),
                new ClassSkill("blunt_cleave", 49, 7, 21600, null),
                new ClassSkill("fighter_critical_dmg_mastery", 49, 15, 21600, null),
                new ClassSkill("heavy_armor_mastery", 49, 19, 21600, null),
                new ClassSkill("light_armor_mastery", 49, 24, 21600, null),
                new ClassSkill("warrior_regeneration", 49, 2, 21600, null),
                new ClassSkill("weapon_mastery", 49, 31, 21600, null),
                new ClassSkill("blunt_cleave", 52, 8, 33400, null),
                new ClassSkill("fighter_accuracy", 52, 2, 33400, null),
                new ClassSkill("fighter_critical_dmg_mastery", 52, 18, 33400, null),
                new ClassSkill("heavy_armor_mastery", 52, 20, 33400, null),
                new ClassSkill("heavy_vitality", 52, 2, 33400, null),
                new ClassSkill("hp_regeneration", 52, 6, 33400, null),
                new ClassSkill("light_armor_mastery", 52, 25, 33400, null),
                new ClassSkill("weapon_mastery", 52, 35, 33400, null),
                new ClassSkill("blunt_cleave", 55, 9, 45400, null),
                new ClassSkill("fighter_critical_dmg_mastery", 55, 21, 45400, null),
                new ClassSkill("heavy_armor_mastery", 55, 21, 45400, null),
                new ClassSkill("light_armor_mastery", 55, 26, 45400, null),
                new ClassSkill("warrior_regeneration", 55, 3, 45400, null),
                new ClassSkill("weapon_mastery", 55, 39, 45400, null),
                new ClassSkill("fighter_critical_dmg_mastery", 58, 23, 53900, null),
                new ClassSkill("heavy_armor_mastery", 58, 23, 53900, null),
                new ClassSkill("hp_regeneration", 58, 7, 53900, null),
                new ClassSkill("light_armor_mastery", 58, 28, 53900, null),
                new ClassSkill("weapon_mastery", 58, 43, 53900, null),
                new ClassSkill("fighter_critical_dmg_mastery", 60, 25, 95200, null),
                new ClassSkill("heavy_armor_mastery", 60, 24, 95200, null),
                new ClassSkill("heavy_vitality", 60, 3, 95200, null),
                new ClassSkill("light_armor_mastery", 60, 31, 95200, null),
                new ClassSkill("weapon_mastery", 60, 47, 95200, null),
                new ClassSkill("fighter_critical_dmg_mastery", 62, 27, 112000, null),
                new ClassSkill("heavy_armor_mastery", 62, 25, 112000, null),
                new ClassSkill("light_armor_mastery", 62, 35, 112000, null),
                new ClassSkill("warrior_regeneration", 62, 4, 112000, null),
                new ClassSkill("weapon_mastery", 62, 50, 112000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 64, 30, 131000, null),
                new ClassSkill("heavy_armor_mastery", 64, 28, 131000, null),
                new ClassSkill("heavy_vitality", 64, 4, 131000, null),
                new ClassSkill("light_armor_mastery", 64, 40, 131000, null),
                new ClassSkill("weapon_mastery", 64, 53, 131000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 66, 32, 203000, null),
                new ClassSkill("heavy_armor_mastery", 66, 30, 203000, null),
                new ClassSkill("light_armor_mastery", 66, 44, 203000, null),
                new ClassSkill("warrior_regeneration", 66, 5, 203000, null),
                new ClassSkill("weapon_mastery", 66, 57, 203000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 68, 34, 236000, null),
                new ClassSkill("heavy_armor_mastery", 68, 33, 236000, null),
                new ClassSkill("heavy_vitality", 68, 5, 236000, null),
                new ClassSkill("hp_regeneration", 68, 9, 236000, null),
                new ClassSkill("light_armor_mastery", 68, 48, 236000, null),
                new ClassSkill("weapon_mastery", 68, 61, 236000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 70, 37, 260000, null),
                new ClassSkill("heavy_armor_mastery", 70, 35, 260000, null),
                new ClassSkill("light_armor_mastery", 70, 49, 260000, null),
                new ClassSkill("warrior_regeneration", 70, 6, 260000, null),
                new ClassSkill("weapon_mastery", 70, 65, 260000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 72, 40, 430000, null),
                new ClassSkill("heavy_armor_mastery", 72, 38, 430000, null),
                new ClassSkill("heavy_vitality", 72, 6, 430000, null),
                new ClassSkill("light_armor_mastery", 72, 50, 430000, null),
                new ClassSkill("weapon_mastery", 72, 69, 430000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 74, 43, 630000, null),
                new ClassSkill("heavy_armor_mastery", 74, 40, 630000, null),
                new ClassSkill("hp_regeneration", 74, 11, 630000, null),
                new ClassSkill("light_armor_mastery", 74, 51, 630000, null),
                new ClassSkill("warrior_regeneration", 74, 7, 630000, null),
                new ClassSkill("weapon_mastery", 74, 72, 630000, null));
        }
    }

    // ---------------------------------------------------------
    // Nuker 3rd follow-up passives.
    // ---------------------------------------------------------
    private static void PassivesNuker3rd() {
        // This loop follows the same per-race pattern for the magic discipline. It registers under
        // Discipline.Magus with its own unlock levels and skill set.
        foreach (Race r in EveryRace) {
            // The Magus table has 14 unlock groups: levels 40 to 56 in steps of 4, then 58 to 74
            // in steps of 2. No group has cost exceptions, so a single cost applies to every entry
            // at that level, rising from 19100 at 40 to 477000 at 74. That starts above the
            // fighter tables at 40 but stays well below them at the top. anti_magic and
            // mage_armor_mastery appear in every group: anti_magic goes 9, 11, 14, 16, 18, 19, 21,
            // 22, 24, 26, 28, 30, 32, 33, and mage_armor_mastery goes up by one each time from 7
            // to 20. mp_regeneration makes larger jumps, from 4 at 44 to 8 at 52 and 11 at 60.
            // hp_regeneration first appears at 44, so that skill is not part of the first group
            // here.
            ClassSkills.RegisterThird(r, Discipline.Magus,
                new ClassSkill("anti_magic", 40, 9, 19100, null),
                new ClassSkill("cast_speed_mastery", 40, 2, 19100, null),
                new ClassSkill("cooldown_mastery", 40, 2, 19100, null),
                new ClassSkill("mage_armor_mastery", 40, 7, 19100, null),
                new ClassSkill("magic_resistance", 40, 4, 19100, null),
                new ClassSkill("mana_recovery", 40, 5, 19100, null),
                new ClassSkill("mp_capacity", 40, 3, 19100, null),
                new ClassSkill("spellcaster_weapon_mastery", 40, 6, 19100, null),
                new ClassSkill("anti_magic", 44, 11, 26100, null),
                new ClassSkill("hp_regeneration", 44, 2, 26100, null),
                new ClassSkill("mage_armor_mastery", 44, 8, 26100, null),
                new ClassSkill("mana_recovery", 44, 6, 26100, null),
                new ClassSkill("mp_regeneration", 44, 4, 26100, null),
                new ClassSkill("spellcaster_weapon_mastery", 44, 8, 26100, null),
                new ClassSkill("anti_magic", 48, 14, 26500, null),
                new ClassSkill("cooldown_mastery", 48, 3, 26500, null),
                new ClassSkill("mage_armor_mastery", 48, 9, 26500, null),
                new ClassSkill("mana_recovery", 48, 7, 26500, null),
                new ClassSkill("mp_capacity", 48, 4, 26500, null),
                new ClassSkill("spellcaster_weapon_mastery", 48, 10, 26500, null),
                new ClassSkill("anti_magic", 52, 16, 33800, null),
                new ClassSkill("hp_regeneration", 52, 3, 33800, null),
                new ClassSkill("mage_armor_mastery", 52, 10, 33800, null),
                new ClassSkill("magic_resistance", 52, 5, 33800, null),
                new ClassSkill("mana_recovery", 52, 8, 33800, null),
                new ClassSkill("mp_regeneration", 52, 8, 33800, null),
                new ClassSkill("spellcaster_weapon_mastery", 52, 12, 33800, null),
                new ClassSkill("anti_magic", 56, 18, 37500, null),
                new ClassSkill("cast_speed_mastery", 56, 3, 37500, null),
                new ClassSkill("mage_armor_mastery", 56, 11, 37500, null),
                new ClassSkill("mana_recovery", 56, 9, 37500, null),
                new ClassSkill("mp_capacity", 56, 5, 37500, null),
                new ClassSkill("spellcaster_weapon_mastery", 56, 14, 37500, null),
                new ClassSkill("anti_magic", 58, 19, 43500, null),
                new ClassSkill("hp_regeneration", 58, 4, 43500, null),
                new ClassSkill("mage_armor_mastery", 58, 12, 43500, null),
                new ClassSkill("mana_recovery", 58, 10, 43500, null),
                new ClassSkill("spellcaster_weapon_mastery", 58, 16, 43500, null),
                new ClassSkill("anti_magic", 60, 21, 76200, null),
                new ClassSkill("mage_armor_mastery", 60, 13, 76200, null),
                new ClassSkill("mana_recovery", 60, 11, 76200, null),
                new ClassSkill("mp_capacity", 60, 6, 76200, null),
                new ClassSkill("mp_regeneration", 60, 11, 76200, null),
                new ClassSkill("spellcaster_weapon_mastery", 60, 18, 76200, null),
                new ClassSkill("anti_magic", 62, 22, 88200, null),
                new ClassSkill("mage_armor_mastery", 62, 14, 88200, null),
                new ClassSkill("mana_recovery", 62, 12, 88200, null),
                new ClassSkill("spellcaster_weapon_mastery", 62, 20, 88200, null),
                new ClassSkill("anti_magic", 64, 24, 102000, null),
                new ClassSkill("hp_regeneration", 64, 6, 102000, null),
                new ClassSkill("mage_armor_mastery", 64, 15, 102000, null),
                new ClassSkill("mana_recovery", 64, 13, 102000, null),
                new ClassSkill("spellcaster_weapon_mastery", 64, 22, 102000, null),
                new ClassSkill("anti_magic", 66, 26, 156000, null),
                new ClassSkill("mage_armor_mastery", 66, 16, 156000, null),
                new ClassSkill("magic_resistance", 66, 6, 156000, null),
                new ClassSkill("mana_recovery", 66, 14, 156000, null),
                new ClassSkill("mp_capacity", 66, 7, 156000, null),
                new ClassSkill("spellcaster_weapon_mastery", 66, 24, 156000, null),
                new ClassSkill("anti_magic", 68, 28, 179000, null),
                new ClassSkill("mage_armor_mastery", 68, 17, 179000, null),
                new ClassSkill("mana_recovery", 68, 15, 179000, null),
                new ClassSkill("mp_regeneration", 68, 12, 179000, null),
                new ClassSkill("spellcaster_weapon_mastery", 68, 26, 179000, null),
                new ClassSkill("anti_magic", 70, 30, 198000, null),
                new ClassSkill("mage_armor_mastery", 70, 18, 198000, null),
                new ClassSkill("magic_resistance", 70, 7, 198000, null),
                new ClassSkill("mana_recovery", 70, 16, 198000, null),
                new ClassSkill("spellcaster_weapon_mastery", 70, 28, 198000, null),
                new ClassSkill("anti_magic", 72, 32, 327000, null),
                new ClassSkill("mage_armor_mastery", 72, 19, 327000, null),
                new ClassSkill("mp_capacity", 72, 8, 327000, null),
                new ClassSkill("spellcaster_weapon_mastery", 72, 30, 327000, null),
                new ClassSkill("anti_magic", 74, 33, 477000, null),
                new ClassSkill("hp_regeneration", 74, 7, 477000, null),
                new ClassSkill("mage_armor_mastery", 74, 20, 477000, null),
                new ClassSkill("mp_regeneration", 74, 13, 477000, null),
                new ClassSkill("spellcaster_weapon_mastery", 74, 32, 477000, null));
        }
    }
}
