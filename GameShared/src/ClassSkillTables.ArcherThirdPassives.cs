/*
 * Builds one passive-skill table per race and registers it as a third-tier set under the
 * discipline that Disciplines.Of pairs with the rogue archetype for that race. PassivesArcher3rd
 * reads only the shared FourthRaces field and keeps no state of its own, so what a repeat call does is
 * up to RegisterThird. Rows are ordered by required level and, within a level, by skill name.
 */
namespace Game.Shared;

public static partial class ClassSkillTables
{
    /// <summary>
    /// A skill name recurs at rising required levels with a rising skill level, so each row is one
    /// step of that skill: bow_mastery goes from 6 at level 40 to 7 at 43 and on to 20 at 74. Steps
    /// need not be one apart, as fighter_critical_dmg_mastery goes 11, 13, 16, 20 at 40 to 49. The
    /// value after the skill level is the same for every row of a required level except
    /// rogue_crit_resist, which is 49700 at 40 against 16400 and 266000 at 60 against 87800. The
    /// last two arguments are always null here.
    /// </summary>
    private static void PassivesArcher3rd()
    {
        // Every race gets identical rows; races differ only in the discipline they are filed
        // under.
        foreach (var r in FourthRaces)
        {
            // Only the second element of the pair is used. The null-forgiving operator only
            // silences the compiler, so if that element is null for some race, reading Value
            // throws and no later race in FourthRaces gets a table.
            var (_, archer) = Disciplines.Of(r, Archetype.Rogue);
            // The array expression is inside the loop, so it is evaluated again for each race and
            // no two races share one array instance. Required levels run 40 to 58 in steps of
            // three, then 60 to 74 in steps of two; hp_regeneration and mp_regeneration appear
            // only at some of these levels, and rogue_bow_proficiency and rogue_swift_mastery only
            // once.
            ClassSkills.RegisterThird(r, archer!.Value, new[]
            {
                new ClassSkill("bow_mastery", 40, 6, 16400, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 40, 11, 16400, null, null),
                new ClassSkill("light_armor_mastery", 40, 12, 16400, null, null),
                new ClassSkill("rogue_bow_proficiency", 40, 2, 16400, null, null),
                new ClassSkill("rogue_crit_resist", 40, 2, 49700, null, null),
                new ClassSkill("bow_mastery", 43, 7, 20800, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 43, 13, 20800, null, null),
                new ClassSkill("hp_regeneration", 43, 8, 20800, null, null),
                new ClassSkill("light_armor_mastery", 43, 13, 20800, null, null),
                new ClassSkill("mp_regeneration", 43, 4, 20800, null, null),
                new ClassSkill("rogue_swift_mastery", 43, 2, 20800, null, null),
                new ClassSkill("bow_mastery", 46, 8, 25000, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 46, 16, 25000, null, null),
                new ClassSkill("hp_regeneration", 46, 10, 25000, null, null),
                new ClassSkill("light_armor_mastery", 46, 15, 25000, null, null),
                new ClassSkill("mp_regeneration", 46, 5, 25000, null, null),
                new ClassSkill("bow_mastery", 49, 9, 25300, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 49, 20, 25300, null, null),
                new ClassSkill("hp_regeneration", 49, 11, 25300, null, null),
                new ClassSkill("light_armor_mastery", 49, 16, 25300, null, null),
                new ClassSkill("mp_regeneration", 49, 6, 25300, null, null),
                new ClassSkill("bow_mastery", 52, 10, 33400, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 52, 22, 33400, null, null),
                new ClassSkill("hp_regeneration", 52, 12, 33400, null, null),
                new ClassSkill("light_armor_mastery", 52, 17, 33400, null, null),
                new ClassSkill("mp_regeneration", 52, 7, 33400, null, null),
                new ClassSkill("bow_mastery", 55, 11, 41500, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 55, 24, 41500, null, null),
                new ClassSkill("light_armor_mastery", 55, 18, 41500, null, null),
                new ClassSkill("bow_mastery", 58, 12, 48700, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 58, 26, 48700, null, null),
                new ClassSkill("light_armor_mastery", 58, 20, 48700, null, null),
                new ClassSkill("bow_mastery", 60, 13, 87800, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 60, 28, 87800, null, null),
                new ClassSkill("light_armor_mastery", 60, 21, 87800, null, null),
                new ClassSkill("rogue_crit_resist", 60, 3, 266000, null, null),
                new ClassSkill("bow_mastery", 62, 14, 105000, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 62, 31, 105000, null, null),
                new ClassSkill("hp_regeneration", 62, 13, 105000, null, null),
                new ClassSkill("light_armor_mastery", 62, 23, 105000, null, null),
                new ClassSkill("mp_regeneration", 62, 8, 105000, null, null),
                new ClassSkill("bow_mastery", 64, 15, 126000, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 64, 33, 126000, null, null),
                new ClassSkill("light_armor_mastery", 64, 24, 126000, null, null),
                new ClassSkill("bow_mastery", 66, 16, 199000, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 66, 36, 199000, null, null),
                new ClassSkill("light_armor_mastery", 66, 25, 199000, null, null),
                new ClassSkill("bow_mastery", 68, 17, 236000, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 68, 39, 236000, null, null),
                new ClassSkill("hp_regeneration", 68, 14, 236000, null, null),
                new ClassSkill("light_armor_mastery", 68, 27, 236000, null, null),
                new ClassSkill("mp_regeneration", 68, 9, 236000, null, null),
                new ClassSkill("bow_mastery", 70, 18, 261000, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 70, 42, 261000, null, null),
                new ClassSkill("light_armor_mastery", 70, 29, 261000, null, null),
                new ClassSkill("bow_mastery", 72, 19, 431000, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 72, 44, 431000, null, null),
                new ClassSkill("light_armor_mastery", 72, 30, 431000, null, null),
                new ClassSkill("bow_mastery", 74, 20, 632000, null, null),
                new ClassSkill("fighter_critical_dmg_mastery", 74, 46, 632000, null, null),
                new ClassSkill("hp_regeneration", 74, 15, 632000, null, null),
                new ClassSkill("light_armor_mastery", 74, 31, 632000, null, null),
                new ClassSkill("mp_regeneration", 74, 10, 632000, null, null),
            });
        }
    }
}
