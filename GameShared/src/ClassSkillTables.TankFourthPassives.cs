/*
 * Registers one fixed fourth-tier passive table for every race under Discipline.Bulwark. Unlike
 * the archer table, the discipline is a constant rather than looked up per race, so every race is
 * filed under the same discipline. Rows cover each required level from 76 to 90, ordered by level
 * and then by skill name.
 */
namespace Game.Shared;

public static partial class ClassSkillTables
{
    /// <summary>
    /// The value after the skill level is nonzero only at required levels 76 to 79, ranging from
    /// 1840000 to 31900000, and is 0 from 80 on except for magic_protection at 80, which has
    /// 70900000. The fifth argument varies by skill within some levels: at 79 it is 1000000 for
    /// anti_magic and weapon_mastery and 333000 for the rest. It is 2500000 for every skill at 80
    /// except magic_protection, and it stays at 100000000 from 87 to 90. The last argument is
    /// always null.
    /// </summary>
    private static void PassivesTank4th()
    {
        // FourthRaces is the array declared in the archer part of this partial class, so the loop
        // count and order follow it.
        foreach (var r in FourthRaces)
        {
            // A fresh array is built for each race. weapon_mastery climbs from 51 at level 76 to
            // 99 at level 90, heavy_armor_mastery reaches 66 and anti_magic reaches 64.
            // fury_mastery, tank_crit_resist and tank_defence_mastery appear only at some of the
            // levels 76, 79, 80, 82 and 85, and magic_protection only once, at 80 with skill level
            // 1.
            ClassSkills.RegisterFourth(r, Discipline.Bulwark, new[]
            {
                new ClassSkill("anti_magic", 76, 47, 1840000, 1000000, null),
                new ClassSkill("fury_mastery", 76, 1, 1840000, 500000, null),
                new ClassSkill("heavy_armor_mastery", 76, 41, 1840000, 500000, null),
                new ClassSkill("tank_defence_mastery", 76, 4, 1840000, 500000, null),
                new ClassSkill("weapon_mastery", 76, 51, 1840000, 500000, null),
                new ClassSkill("anti_magic", 77, 49, 6540000, 1000000, null),
                new ClassSkill("heavy_armor_mastery", 77, 42, 6540000, 1000000, null),
                new ClassSkill("weapon_mastery", 77, 54, 6540000, 1000000, null),
                new ClassSkill("anti_magic", 78, 51, 4740000, 1000000, null),
                new ClassSkill("heavy_armor_mastery", 78, 44, 4740000, 1000000, null),
                new ClassSkill("weapon_mastery", 78, 59, 4740000, 1000000, null),
                new ClassSkill("anti_magic", 79, 52, 31900000, 1000000, null),
                new ClassSkill("heavy_armor_mastery", 79, 47, 31900000, 333000, null),
                new ClassSkill("tank_crit_resist", 79, 4, 31900000, 333000, null),
                new ClassSkill("tank_defence_mastery", 79, 5, 31900000, 333000, null),
                new ClassSkill("weapon_mastery", 79, 63, 31900000, 1000000, null),
                new ClassSkill("anti_magic", 80, 53, 0, 2500000, null),
                new ClassSkill("fury_mastery", 80, 2, 0, 2500000, null),
                new ClassSkill("heavy_armor_mastery", 80, 48, 0, 2500000, null),
                new ClassSkill("magic_protection", 80, 1, 70900000, 10000000, null),
                new ClassSkill("tank_defence_mastery", 80, 6, 0, 2500000, null),
                new ClassSkill("weapon_mastery", 80, 67, 0, 2500000, null),
                new ClassSkill("anti_magic", 81, 54, 0, 7500000, null),
                new ClassSkill("heavy_armor_mastery", 81, 49, 0, 7500000, null),
                new ClassSkill("weapon_mastery", 81, 71, 0, 7500000, null),
                new ClassSkill("anti_magic", 82, 55, 0, 10000000, null),
                new ClassSkill("heavy_armor_mastery", 82, 52, 0, 3300000, null),
                new ClassSkill("tank_crit_resist", 82, 5, 0, 3300000, null),
                new ClassSkill("tank_defence_mastery", 82, 7, 0, 3300000, null),
                new ClassSkill("weapon_mastery", 82, 75, 0, 10000000, null),
                new ClassSkill("anti_magic", 83, 56, 0, 15000000, null),
                new ClassSkill("heavy_armor_mastery", 83, 55, 0, 15000000, null),
                new ClassSkill("weapon_mastery", 83, 79, 0, 15000000, null),
                new ClassSkill("anti_magic", 84, 57, 0, 30000000, null),
                new ClassSkill("heavy_armor_mastery", 84, 56, 0, 30000000, null),
                new ClassSkill("weapon_mastery", 84, 82, 0, 30000000, null),
                new ClassSkill("anti_magic", 85, 59, 0, 50000000, null),
                new ClassSkill("fury_mastery", 85, 3, 0, 25000000, null),
                new ClassSkill("heavy_armor_mastery", 85, 57, 0, 16700000, null),
                new ClassSkill("tank_crit_resist", 85, 6, 0, 16700000, null),
                new ClassSkill("tank_defence_mastery", 85, 8, 0, 16700000, null),
                new ClassSkill("weapon_mastery", 85, 85, 0, 25000000, null),
                new ClassSkill("anti_magic", 86, 60, 0, 75000000, null),
                new ClassSkill("heavy_armor_mastery", 86, 59, 0, 75000000, null),
                new ClassSkill("weapon_mastery", 86, 89, 0, 75000000, null),
                new ClassSkill("anti_magic", 87, 61, 0, 100000000, null),
                new ClassSkill("heavy_armor_mastery", 87, 62, 0, 100000000, null),
                new ClassSkill("weapon_mastery", 87, 92, 0, 100000000, null),
                new ClassSkill("anti_magic", 88, 62, 0, 100000000, null),
                new ClassSkill("heavy_armor_mastery", 88, 64, 0, 100000000, null),
                new ClassSkill("weapon_mastery", 88, 95, 0, 100000000, null),
                new ClassSkill("anti_magic", 89, 63, 0, 100000000, null),
                new ClassSkill("heavy_armor_mastery", 89, 65, 0, 100000000, null),
                new ClassSkill("weapon_mastery", 89, 97, 0, 100000000, null),
                new ClassSkill("anti_magic", 90, 64, 0, 100000000, null),
                new ClassSkill("heavy_armor_mastery", 90, 66, 0, 100000000, null),
                new ClassSkill("weapon_mastery", 90, 99, 0, 100000000, null),
            });
        }
    }
}
