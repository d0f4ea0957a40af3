/*
 * Registers third-tier passive skill lists with ClassSkills. Three private methods each loop over
 * the shared Races array and, for every race, call ClassSkills.RegisterThird once with a
 * discipline and a newly built array of ClassSkill entries. The healer and buffer methods pass one
 * fixed discipline for every race, while the dual method asks Disciplines.Of for a Rogue
 * discipline per race. Races is read from ClassSkills.AllRaces when this class is first
 * initialised, so ClassSkills must have that list ready before any of these methods run. Nothing
 * here returns a value; the only effect is what RegisterThird stores.
 */
using System;

namespace Game.Shared
{
    /// <summary>
    /// Seeds for the class-skill system. Populates
    /// <see cref="ClassSkills"/> with the class-skill roster.
    /// </summary>
    public static partial class ClassSkillTables
    {
        /// <summary>
        /// Because the field is static readonly, it is set once during type initialisation and all
        /// three methods iterate that same reference. A later reassignment of ClassSkills.AllRaces
        /// is not seen here. If AllRaces is null at that moment, each foreach below throws a
        /// NullReferenceException. If it is empty, no race gets any passives and nothing fails.
        /// </summary>
        private static readonly Race[] RegisteredRaces = ClassSkills.AllRaces;

        // ---------- TIER 3 PASSIVES ("Refinement — 40lv+ merges") ----------

        // ----- Healer 3rd (Lightbringer alias) -----

        #region Generated Passives Healer 3rd
        private static void PassivesHealer3rd()
        {
            // The loop makes one RegisterThird call per race. With N races, the healer table is
            // registered N times with identical contents, always under Lightbringer. A race listed
            // twice in Races is registered twice.
            foreach (var race in RegisteredRaces)
            {
                // The array expression is evaluated on every iteration, so each race receives its
                // own array and ClassSkill instances rather than a shared one. Entries run in
                // ascending order of the second argument (40, 44, 48, 52, then every even value
                // from 56 to 74), alphabetical by name within each group. Every entry in a group
                // shares one fourth argument, which grows from 7830 at 40 to 223000 at 74. The
                // same name recurs with a rising third argument: anti_magic goes 9, 11, 14, 16 and
                // so on up to 33 across all fourteen groups. The last two arguments are always
                // null here.
                ClassSkills.RegisterThird(race, Discipline.Lightbringer, new[]{new ClassSkill("anti_magic", 40, 9, 7830, null, null), new ClassSkill("cast_speed_mastery", 40, 2, 7830, null, null), new ClassSkill("cooldown_mastery", 40, 2, 7830, null, null), new ClassSkill("mage_armor_mastery", 40, 7, 7830, null, null), new ClassSkill("magic_resistance", 40, 4, 7830, null, null), new ClassSkill("mp_capacity", 40, 3, 7830, null, null), new ClassSkill("spellcaster_weapon_mastery", 40, 6, 7830, null, null), new ClassSkill("anti_magic", 44, 11, 10700, null, null), new ClassSkill("hp_regeneration", 44, 2, 10700, null, null), new ClassSkill("mage_armor_mastery", 44, 8, 10700, null, null), new ClassSkill("mp_regeneration", 44, 4, 10700, null, null), new ClassSkill("spellcaster_weapon_mastery", 44, 8, 10700, null, null), new ClassSkill("anti_magic", 48, 14, 10900, null, null), new ClassSkill("cooldown_mastery", 48, 3, 10900, null, null), new ClassSkill("mage_armor_mastery", 48, 9, 10900, null, null), new ClassSkill("mp_capacity", 48, 4, 10900, null, null), new ClassSkill("spellcaster_weapon_mastery", 48, 10, 10900, null, null), new ClassSkill("anti_magic", 52, 16, 13900, null, null), new ClassSkill("hp_regeneration", 52, 3, 13900, null, null), new ClassSkill("mage_armor_mastery", 52, 10, 13900, null, null), new ClassSkill("magic_resistance", 52, 5, 13900, null, null), new ClassSkill("mp_regeneration", 52, 8, 13900, null, null), new ClassSkill("spellcaster_weapon_mastery", 52, 12, 13900, null, null), new ClassSkill("anti_magic", 56, 18, 15400, null, null), new ClassSkill("cast_speed_mastery", 56, 3, 15400, null, null), new ClassSkill("mage_armor_mastery", 56, 11, 15400, null, null), new ClassSkill("mp_capacity", 56, 5, 15400, null, null), new ClassSkill("spellcaster_weapon_mastery", 56, 14, 15400, null, null), new ClassSkill("anti_magic", 58, 19, 18300, null, null), new ClassSkill("hp_regeneration", 58, 4, 18300, null, null), new ClassSkill("mage_armor_mastery", 58, 12, 18300, null, null), new ClassSkill("spellcaster_weapon_mastery", 58, 16, 18300, null, null), new ClassSkill("anti_magic", 60, 21, 32500, null, null), new ClassSkill("mage_armor_mastery", 60, 13, 32500, null, null), new ClassSkill("mp_capacity", 60, 6, 32500, null, null), new ClassSkill("mp_regeneration", 60, 11, 32500, null, null), new ClassSkill("spellcaster_weapon_mastery", 60, 18, 32500, null, null), new ClassSkill("anti_magic", 62, 22, 38500, null, null), new ClassSkill("mage_armor_mastery", 62, 14, 38500, null, null), new ClassSkill("spellcaster_weapon_mastery", 62, 20, 38500, null, null), new ClassSkill("anti_magic", 64, 24, 45400, null, null), new ClassSkill("hp_regeneration", 64, 6, 45400, null, null), new ClassSkill("mage_armor_mastery", 64, 15, 45400, null, null), new ClassSkill("spellcaster_weapon_mastery", 64, 22, 45400, null, null), new ClassSkill("anti_magic", 66, 26, 71100, null, null), new ClassSkill("mage_armor_mastery", 66, 16, 71100, null, null), new ClassSkill("magic_resistance", 66, 6, 71100, null, null), new ClassSkill("mp_capacity", 66, 7, 71100, null, null), new ClassSkill("spellcaster_weapon_mastery", 66, 24, 71100, null, null), new ClassSkill("anti_magic", 68, 28, 83300, null, null), new ClassSkill("mage_armor_mastery", 68, 17, 83300, null, null), new ClassSkill("mp_regeneration", 68, 12, 83300, null, null), new ClassSkill("spellcaster_weapon_mastery", 68, 26, 83300, null, null), new ClassSkill("anti_magic", 70, 30, 92000, null, null), new ClassSkill("mage_armor_mastery", 70, 18, 92000, null, null), new ClassSkill("magic_resistance", 70, 7, 92000, null, null), new ClassSkill("spellcaster_weapon_mastery", 70, 28, 92000, null, null), new ClassSkill("anti_magic", 72, 32, 152000, null, null), new ClassSkill("mage_armor_mastery", 72, 19, 152000, null, null), new ClassSkill("mp_capacity", 72, 8, 152000, null, null), new ClassSkill("spellcaster_weapon_mastery", 72, 30, 152000, null, null), new ClassSkill("anti_magic", 74, 33, 223000, null, null), new ClassSkill("hp_regeneration", 74, 7, 223000, null, null), new ClassSkill("mage_armor_mastery", 74, 20, 223000, null, null), new ClassSkill("mp_regeneration", 74, 13, 223000, null, null), new ClassSkill("spellcaster_weapon_mastery", 74, 32, 223000, null, null)});
            }
        }
        #endregion

        // ----- Buffer 3rd (Warchanter alias) -----
        #region Generated Passives Buffer 3rd
        private static void PassivesBuffer3rd()
        {
            // This loop has the same shape as the healer method, but every race is registered
            // under Warchanter. The two tables are separate literals, so an edit to one does not
            // carry over to the other.
            foreach (var race in RegisteredRaces)
            {
                // Names and second and third arguments match the healer table, except for
                // spellcaster_weapon_mastery. Its third argument is one higher in every group: 7
                // rather than 6 at 40, and 33 rather than 32 at 74. The shared fourth argument for
                // each group is larger throughout, for example 8630 rather than 7830 at 40, and
                // 388000 rather than 223000 at 74. A fresh array is built for each race, as in the
                // healer loop.
                ClassSkills.RegisterThird(race, Discipline.Warchanter, new[]{new ClassSkill("anti_magic", 40, 9, 8630, null, null), new ClassSkill("cast_speed_mastery", 40, 2, 8630, null, null), new ClassSkill("cooldown_mastery", 40, 2, 8630, null, null), new ClassSkill("mage_armor_mastery", 40, 7, 8630, null, null), new ClassSkill("magic_resistance", 40, 4, 8630, null, null), new ClassSkill("mp_capacity", 40, 3, 8630, null, null), new ClassSkill("spellcaster_weapon_mastery", 40, 7, 8630, null, null), new ClassSkill("anti_magic", 44, 11, 11800, null, null), new ClassSkill("hp_regeneration", 44, 2, 11800, null, null), new ClassSkill("mage_armor_mastery", 44, 8, 11800, null, null), new ClassSkill("mp_regeneration", 44, 4, 11800, null, null), new ClassSkill("spellcaster_weapon_mastery", 44, 9, 11800, null, null), new ClassSkill("anti_magic", 48, 14, 12700, null, null), new ClassSkill("cooldown_mastery", 48, 3, 12700, null, null), new ClassSkill("mage_armor_mastery", 48, 9, 12700, null, null), new ClassSkill("mp_capacity", 48, 4, 12700, null, null), new ClassSkill("spellcaster_weapon_mastery", 48, 11, 12700, null, null), new ClassSkill("anti_magic", 52, 16, 17500, null, null), new ClassSkill("hp_regeneration", 52, 3, 17500, null, null), new ClassSkill("mage_armor_mastery", 52, 10, 17500, null, null), new ClassSkill("magic_resistance", 52, 5, 17500, null, null), new ClassSkill("mp_regeneration", 52, 8, 17500, null, null), new ClassSkill("spellcaster_weapon_mastery", 52, 13, 17500, null, null), new ClassSkill("anti_magic", 56, 18, 21100, null, null), new ClassSkill("cast_speed_mastery", 56, 3, 21100, null, null), new ClassSkill("mage_armor_mastery", 56, 11, 21100, null, null), new ClassSkill("mp_capacity", 56, 5, 21100, null, null), new ClassSkill("spellcaster_weapon_mastery", 56, 15, 21100, null, null), new ClassSkill("anti_magic", 58, 19, 26200, null, null), new ClassSkill("hp_regeneration", 58, 4, 26200, null, null), new ClassSkill("mage_armor_mastery", 58, 12, 26200, null, null), new ClassSkill("spellcaster_weapon_mastery", 58, 17, 26200, null, null), new ClassSkill("anti_magic", 60, 21, 48400, null, null), new ClassSkill("mage_armor_mastery", 60, 13, 48400, null, null), new ClassSkill("mp_capacity", 60, 6, 48400, null, null), new ClassSkill("mp_regeneration", 60, 11, 48400, null, null), new ClassSkill("spellcaster_weapon_mastery", 60, 19, 48400, null, null), new ClassSkill("anti_magic", 62, 22, 59600, null, null), new ClassSkill("mage_armor_mastery", 62, 14, 59600, null, null), new ClassSkill("spellcaster_weapon_mastery", 62, 21, 59600, null, null), new ClassSkill("anti_magic", 64, 24, 73100, null, null), new ClassSkill("hp_regeneration", 64, 6, 73100, null, null), new ClassSkill("mage_armor_mastery", 64, 15, 73100, null, null), new ClassSkill("spellcaster_weapon_mastery", 64, 23, 73100, null, null), new ClassSkill("anti_magic", 66, 26, 119000, null, null), new ClassSkill("mage_armor_mastery", 66, 16, 119000, null, null), new ClassSkill("magic_resistance", 66, 6, 119000, null, null), new ClassSkill("mp_capacity", 66, 7, 119000, null, null), new ClassSkill("spellcaster_weapon_mastery", 66, 25, 119000, null, null), new ClassSkill("anti_magic", 68, 28, 145000, null, null), new ClassSkill("mage_armor_mastery", 68, 17, 145000, null, null), new ClassSkill("mp_regeneration", 68, 12, 145000, null, null), new ClassSkill("spellcaster_weapon_mastery", 68, 27, 145000, null, null), new ClassSkill("anti_magic", 70, 30, 160000, null, null), new ClassSkill("mage_armor_mastery", 70, 18, 160000, null, null), new ClassSkill("magic_resistance", 70, 7, 160000, null, null), new ClassSkill("spellcaster_weapon_mastery", 70, 29, 160000, null, null), new ClassSkill("anti_magic", 72, 32, 265000, null, null), new ClassSkill("mage_armor_mastery", 72, 19, 265000, null, null), new ClassSkill("mp_capacity", 72, 8, 265000, null, null), new ClassSkill("spellcaster_weapon_mastery", 72, 31, 265000, null, null), new ClassSkill("anti_magic", 74, 33, 388000, null, null), new ClassSkill("hp_regeneration", 74, 7, 388000, null, null), new ClassSkill("mage_armor_mastery", 74, 20, 388000, null, null), new ClassSkill("mp_regeneration", 74, 13, 388000, null, null), new ClassSkill("spellcaster_weapon_mastery", 74, 33, 388000, null, null)});
            }
        }
        #endregion

        // ----- Dual 3rd (per race: Rogue discipline) -----

        #region Generated Passives Dual 3rd
        private static void PassivesDual3rd()
        {
            // Unlike the two loops above, the discipline here depends on the race. Each race's
            // list is stored under whichever discipline Disciplines.Of returns for that race and
            // Archetype.Rogue. If several races map to the same discipline, the same list is
            // registered under it once for each of them.
            foreach (var race in RegisteredRaces)
            {
                // Only Item1 of the tuple from Disciplines.Of is used. Since C# evaluates
                // arguments left to right, that lookup runs once per race, before the array is
                // built. Groups follow the second argument through 40, 43, 46, 49, 52, 55, 58,
                // then every even value from 60 to 74. Each group shares one fourth argument,
                // rising from 20400 at 40 to 878000 at 74. The exception is rogue_crit_resist,
                // which carries its own value: 61900 at 40 and 317000 at 60.
                // fighter_critical_dmg_mastery appears in every group, with its third argument
                // climbing from 14 to 80. Names such as dual_weapon_prof and rogue_swift_mastery
                // occur only once.
                ClassSkills.RegisterThird(race, Disciplines.Of(race, Archetype.Rogue).Item1, new[]{new ClassSkill("dual_weapon_prof", 40, 1, 20400, null, null), new ClassSkill("fighter_critical_dmg_mastery", 40, 14, 20400, null, null), new ClassSkill("light_armor_mastery", 40, 12, 20400, null, null), new ClassSkill("rogue_crit_resist", 40, 2, 61900, null, null), new ClassSkill("rogue_critical_rate_mastery", 40, 2, 20400, null, null), new ClassSkill("fighter_critical_dmg_mastery", 43, 17, 25900, null, null), new ClassSkill("hp_regeneration", 43, 8, 25900, null, null), new ClassSkill("light_armor_mastery", 43, 13, 25900, null, null), new ClassSkill("mp_regeneration", 43, 4, 25900, null, null), new ClassSkill("rogue_swift_mastery", 43, 2, 25900, null, null), new ClassSkill("weapon_mastery", 43, 17, 25900, null, null), new ClassSkill("fighter_critical_dmg_mastery", 46, 19, 30900, null, null), new ClassSkill("fury_mastery", 46, 4, 30900, null, null), new ClassSkill("hp_regeneration", 46, 10, 30900, null, null), new ClassSkill("light_armor_mastery", 46, 15, 30900, null, null), new ClassSkill("mp_regeneration", 46, 5, 30900, null, null), new ClassSkill("rogue_evasion", 46, 9, 30900, null, null), new ClassSkill("weapon_mastery", 46, 18, 30900, null, null), new ClassSkill("fighter_critical_dmg_mastery", 49, 22, 31300, null, null), new ClassSkill("hp_regeneration", 49, 11, 31300, null, null), new ClassSkill("light_armor_mastery", 49, 16, 31300, null, null), new ClassSkill("mp_regeneration", 49, 6, 31300, null, null), new ClassSkill("weapon_mastery", 49, 19, 31300, null, null), new ClassSkill("fighter_critical_dmg_mastery", 52, 29, 38600, null, null), new ClassSkill("hp_regeneration", 52, 12, 38600, null, null), new ClassSkill("light_armor_mastery", 52, 17, 38600, null, null), new ClassSkill("mp_regeneration", 52, 7, 38600, null, null), new ClassSkill("rogue_critical_rate_mastery", 52, 3, 38600, null, null), new ClassSkill("weapon_mastery", 52, 22, 38600, null, null), new ClassSkill("fighter_critical_dmg_mastery", 55, 32, 46200, null, null), new ClassSkill("light_armor_mastery", 55, 18, 46200, null, null), new ClassSkill("weapon_mastery", 55, 25, 46200, null, null), new ClassSkill("fighter_critical_dmg_mastery", 58, 35, 55800, null, null), new ClassSkill("fury_mastery", 58, 5, 55800, null, null), new ClassSkill("light_armor_mastery", 58, 20, 55800, null, null), new ClassSkill("rogue_evasion", 58, 10, 55800, null, null), new ClassSkill("weapon_mastery", 58, 27, 55800, null, null), new ClassSkill("fighter_critical_dmg_mastery", 60, 38, 105000, null, null), new ClassSkill("light_armor_mastery", 60, 21, 105000, null, null), new ClassSkill("rogue_crit_resist", 60, 3, 317000, null, null), new ClassSkill("weapon_mastery", 60, 29, 105000, null, null), new ClassSkill("fighter_critical_dmg_mastery", 62, 41, 130000, null, null), new ClassSkill("hp_regeneration", 62, 13, 130000, null, null), new ClassSkill("light_armor_mastery", 62, 23, 130000, null, null), new ClassSkill("mp_regeneration", 62, 8, 130000, null, null), new ClassSkill("weapon_mastery", 62, 31, 130000, null, null), new ClassSkill("fighter_critical_dmg_mastery", 64, 56, 162000, null, null), new ClassSkill("light_armor_mastery", 64, 24, 162000, null, null), new ClassSkill("weapon_mastery", 64, 33, 162000, null, null), new ClassSkill("fighter_critical_dmg_mastery", 66, 61, 267000, null, null), new ClassSkill("light_armor_mastery", 66, 25, 267000, null, null), new ClassSkill("weapon_mastery", 66, 35, 267000, null, null), new ClassSkill("fighter_critical_dmg_mastery", 68, 65, 329000, null, null), new ClassSkill("hp_regeneration", 68, 14, 329000, null, null), new ClassSkill("light_armor_mastery", 68, 27, 329000, null, null), new ClassSkill("mp_regeneration", 68, 9, 329000, null, null), new ClassSkill("weapon_mastery", 68, 37, 329000, null, null), new ClassSkill("fighter_critical_dmg_mastery", 70, 70, 363000, null, null), new ClassSkill("light_armor_mastery", 70, 29, 363000, null, null), new ClassSkill("rogue_critical_rate_mastery", 70, 4, 363000, null, null), new ClassSkill("weapon_mastery", 70, 40, 363000, null, null), new ClassSkill("fighter_critical_dmg_mastery", 72, 79, 600000, null, null), new ClassSkill("light_armor_mastery", 72, 30, 600000, null, null), new ClassSkill("weapon_mastery", 72, 44, 600000, null, null), new ClassSkill("fighter_critical_dmg_mastery", 74, 80, 878000, null, null), new ClassSkill("hp_regeneration", 74, 15, 878000, null, null), new ClassSkill("light_armor_mastery", 74, 31, 878000, null, null), new ClassSkill("mp_regeneration", 74, 10, 878000, null, null), new ClassSkill("weapon_mastery", 74, 46, 878000, null, null)});
            }
        }
        #endregion
    }
}
