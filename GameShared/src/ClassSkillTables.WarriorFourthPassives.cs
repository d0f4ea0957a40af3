/*
 * Registers one fixed fourth-tier passive table for every race under Discipline.Ravager, built the
 * same way as the Bulwark table: a constant discipline, a fresh array per race, and rows ordered
 * by required level from 76 to 90 and then by skill name. Skill names shared with the Bulwark
 * table start from their own skill levels here, so the two tables are independent; weapon_mastery
 * is 82 at level 76 here against 51 there, though both reach 99 at 90.
 */
namespace Game.Shared;

public static partial class ClassSkillTables
{
    /// <summary>
    /// The value after the skill level runs 2080000, 3180000, 4500000 and 23200000 at levels 76 to
    /// 79, and is 0 for every row from 80 on. The fifth argument splits by skill at some levels: at
    /// 76 and 80, fighter_critical_dmg_mastery and weapon_mastery take 500000 and 2500000 while the
    /// others take 250000 and 1300000. At 85 the split is 25000000 against 16700000, and at 86 it
    /// is 37500000 against 25000000. From 87 to 90 every row takes 50000000, half the Bulwark top
    /// value. The last argument is always null.
    /// </summary>
    private static void PassivesWarrior4th()
    {
        // Each race in FourthRaces, the archer part's array, gets the same rows. No per-race lookup is done here, so this loop
        // cannot skip a race or file one under another discipline.
        foreach (var r in FourthRaces)
        {
            // Four skills appear at every level from 76 to 90: fighter_critical_dmg_mastery (44 to
            // 73), heavy_armor_mastery (43 to 64), light_armor_mastery (52 to 66) and
            // weapon_mastery (82 to 99). heavy_vitality appears only at 76, 80 and 85 with skill
            // levels 7, 8 and 9, and rogue_evasion only at 76, 80 and 86 with 6, 7 and 8. Skill
            // levels can rise by more than one between adjacent required levels, as
            // fighter_critical_dmg_mastery goes 54, 57, 59, 62 from 82 to 85.
            ClassSkills.RegisterFourth(r, Discipline.Ravager, new[]
            {
                new ClassSkill("fighter_critical_dmg_mastery", 76, 44, 2080000, 500000, null),
                new ClassSkill("heavy_armor_mastery", 76, 43, 2080000, 250000, null),
                new ClassSkill("heavy_vitality", 76, 7, 2080000, 250000, null),
                new ClassSkill("light_armor_mastery", 76, 52, 2080000, 250000, null),
                new ClassSkill("rogue_evasion", 76, 6, 2080000, 250000, null),
                new ClassSkill("weapon_mastery", 76, 82, 2080000, 500000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 77, 45, 3180000, 500000, null),
                new ClassSkill("heavy_armor_mastery", 77, 45, 3180000, 500000, null),
                new ClassSkill("light_armor_mastery", 77, 53, 3180000, 500000, null),
                new ClassSkill("weapon_mastery", 77, 83, 3180000, 500000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 78, 47, 4500000, 500000, null),
                new ClassSkill("heavy_armor_mastery", 78, 46, 4500000, 500000, null),
                new ClassSkill("light_armor_mastery", 78, 54, 4500000, 500000, null),
                new ClassSkill("weapon_mastery", 78, 84, 4500000, 500000, null),
                new ClassSkill("fighter_critical_dmg_mastery", 79, 48, 23200000, 500000, null),
                new ClassSkill("heavy_armor_mastery", 79, 47, 23200000, 500000, null),
                new ClassSkill("light_armor_mastery", 79, 55, 23200000, 500000, null),
                new ClassSkill("weapon_mastery", 79, 86, 23200000, 500000, null),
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
}
