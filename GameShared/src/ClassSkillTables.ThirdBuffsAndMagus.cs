/*
 * Builds and registers third-class skill lists for Human, Elf and Demon across the Warchanter,
 * Bulwark, Vanguard, Ravager, Warlord and Magus disciplines. Each method assembles ClassSkill
 * entries from level tables, either directly or through the BuffGrp, LevelsOf, SpiritSlots,
 * ShipGrp and SoeOf helpers. It then hands each finished array to ClassSkills.RegisterThird, once
 * per race. Shared parts are built once and copied into per-race lists before the race-specific
 * skills are appended, so one race's additions never reach another. For each race, the Warchanter
 * pair is passed to RegisterThird three times: the common buffs, the race-specific list and the HP
 * boost ranks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared
{
    public static partial class ClassSkillTables
    {
        /// <summary>
        /// Third-class warchanter buffs shared by human/elf/demon, followed by the
        /// race-specific warchanter skills.
        /// </summary>
        private static void RegisterWarchanterBuffs()
        {
            // Common buff list given unchanged to all three races below; every level group here is
            // a list of (level, number) pairs passed to BuffGrp.
            var buffs = new List<ClassSkill>();
            // Uses the skill name directly instead of SkillCatalog.CastId; its ten pairs run from
            // (40, 3) to (66, 12), with the second number rising by one at each listed level.
            buffs.AddRange(BuffGrp("resurrection", new[] { (40, 3), (44, 4), (48, 5), (52, 6), (56, 7), (58, 8), (60, 9), (62, 10), (64, 11), (66, 12) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("atk_phys"), new[] { (40, 3) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("spd_as"), new[] { (44, 1), (52, 3) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("vamp"), new[] { (44, 3), (58, 4), (72, 5) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("crit_rate"), new[] { (44, 5), (52, 6) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("crit_dmg"), new[] { (40, 4), (48, 5), (56, 6) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("accuracy"), new[] { (40, 2), (48, 3), (56, 4) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("atk_mag"), new[] { (44, 3), (52, 4) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("mcrit_rate"), new[] { (62, 3), (70, 6) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("spd_cast"), new[] { (48, 3) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("interrupt"), new[] { (44, 3), (52, 5), (60, 6), (68, 7) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("mp_regen"), new[] { (40, 2), (48, 4), (56, 6) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("def_mag"), new[] { (44, 3), (52, 4) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("mp_max"), new[] { (44, 1), (48, 2), (52, 3), (56, 4), (62, 5), (70, 6) }));
            buffs.AddRange(BuffGrp("mana_blessing", new[] { (58, 1), (66, 2), (72, 3) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("def_phys"), new[] { (44, 3) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("hp_regen"), new[] { (48, 4), (56, 6) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("hp_max"), new[] { (44, 1), (48, 2), (52, 3), (56, 4), (64, 5), (70, 6) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("spd_eva"), new[] { (44, 3), (52, 4) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("cc_res_mag"), new[] { (40, 2), (48, 3), (56, 4) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("cc_res_phys"), new[] { (40, 1), (52, 2), (64, 3), (72, 4) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("shield_block"), new[] { (40, 1), (48, 2), (56, 3), (62, 4), (66, 5), (70, 6) }));
            buffs.AddRange(BuffGrp(SkillCatalog.CastId("shield_def"), new[] { (58, 1), (66, 2), (72, 3) }));
            buffs.AddRange(BuffGrp("holy_frenzy", new[] { (52, 2) }));
            buffs.AddRange(BuffGrp("great_might", new[] { (58, 1), (66, 2), (72, 3) }));
            buffs.AddRange(BuffGrp("great_bulwark", new[] { (58, 1), (66, 2), (72, 3) }));
            // Single entries use the three-argument ClassSkill constructor, so they carry no SP
            // value, unlike the tank and HP boost entries.
            buffs.Add(new ClassSkill("madness", 56, 1));
            buffs.Add(new ClassSkill("war_might", 74, 1));
            buffs.Add(new ClassSkill("war_bulwark", 74, 1));
            // Warchanter dances and songs.
            buffs.Add(new ClassSkill("wc_wind_grace", 56, 1));
            buffs.Add(new ClassSkill("wc_feral_precision", 58, 1));
            buffs.Add(new ClassSkill("wc_arcane_serenity", 70, 1));
            buffs.Add(new ClassSkill("wc_arcane_insight", 72, 1));
            buffs.Add(new ClassSkill("wc_body_reinforcement", 72, 1));
            buffs.Add(new ClassSkill("wc_feral_bloodlust", 74, 1));
            buffs.Add(new ClassSkill("wc_soul_reinforcement", 74, 1));
            buffs.Add(new ClassSkill("wc_shield_reinforcement", 74, 1));
            buffs.Add(new ClassSkill("wc_arcane_feral_protection", 74, 1));
            buffs.Add(new ClassSkill("shrouding_hymn", 74, 1));
            // Harmony songs.
            buffs.AddRange(BuffGrp("npc_harmony_warrior", new[] { (40, 1), (44, 2), (48, 3), (56, 4), (58, 5), (74, 6) }));
            // Harmony groups take literal names without SkillCatalog.CastId; protection and wizard
            // both end at (74, 5) but step through different levels.
            buffs.AddRange(BuffGrp("npc_harmony_protection", new[] { (44, 1), (52, 2), (56, 3), (66, 4), (74, 5) }));
            buffs.AddRange(BuffGrp("harmony_of_speed", new[] { (48, 1), (58, 2) }));
            buffs.AddRange(BuffGrp("npc_harmony_wizard", new[] { (48, 1), (52, 2), (58, 3), (66, 4), (74, 5) }));

            // ToArray makes a fresh array on every pass, so each race gets its own array built
            // from the same list.
            foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
            {
                ClassSkills.RegisterThird(race, Discipline.Warchanter, buffs.ToArray());
            }

            // Fourteen levels from 40 to 74; soeSkip44 is identical except that 44 is absent,
            // leaving thirteen.
            var soe = new[] { 40, 44, 48, 52, 56, 58, 60, 62, 64, 66, 68, 70, 72, 74 };
            var soeSkip44 = new[] { 40, 48, 52, 56, 58, 60, 62, 64, 66, 68, 70, 72, 74 };

            var shared = new List<ClassSkill>();
            // great_heal uses soe's levels only up to 68, leaving out 70, 72 and 74.
            shared.AddRange(LevelsOf("great_heal", new[] { 40, 44, 48, 52, 56, 58, 60, 62, 64, 66, 68 }, 1));
            shared.AddRange(LevelsOf("harmony_of_restoration", soe, 1));
            shared.AddRange(LevelsOf("mana_vampirism", new[] { 40, 60, 70 }, 1));
            // Only group here that passes 2 as the last argument; the others pass 1.
            shared.AddRange(LevelsOf("monster_knowledge_active", new[] { 40, 48, 52 }, 2));

            // The List copy constructor copies the shared entries, so the appends below change
            // only the human list and leave shared intact for elf and demon.
            var human = new List<ClassSkill>(shared);
            // Human spirit slots are three pairs from (40, 12) to (58, 14); elf has two pairs and
            // demon four, with different numbers.
            human.AddRange(SpiritSlots(new[] { (40, 12), (52, 13), (58, 14) }));
            human.AddRange(LevelsOf("sound_smash", soeSkip44, 1));
            human.AddRange(LevelsOf("acoustic_bash", soeSkip44, 1));
            human.AddRange(LevelsOf("reinforcement", soeSkip44, 1));
            human.AddRange(LevelsOf("sharpening", new[] { 40, 60, 70 }, 1));
            human.AddRange(LevelsOf("combo_mastery", new[] { 52, 64, 74 }, 1));

            var elf = new List<ClassSkill>(shared);
            // Elf-only entry at level 40 alone, with no human or demon counterpart.
            elf.AddRange(LevelsOf("harmonist_dual_proficiency", new[] { 40 }, 1));
            elf.AddRange(SpiritSlots(new[] { (40, 10), (52, 12) }));
            elf.AddRange(LevelsOf("magic_stab", soeSkip44, 1));
            elf.AddRange(LevelsOf("reinforcement_elf", soeSkip44, 1));
            elf.AddRange(LevelsOf("sharpening_elf", new[] { 40, 60, 70 }, 1));
            elf.AddRange(LevelsOf("combo_mastery_elf", new[] { 52, 64, 74 }, 1));

            var demon = new List<ClassSkill>(shared);
            demon.AddRange(SpiritSlots(new[] { (40, 13), (52, 15), (60, 16), (64, 17) }));
            // Demon reuses the human sound_smash name but swaps acoustic_bash for acoustic_shock;
            // its remaining race skills take a _demon suffix.
            demon.AddRange(LevelsOf("sound_smash", soeSkip44, 1));
            demon.AddRange(LevelsOf("acoustic_shock", soeSkip44, 1));
            demon.AddRange(LevelsOf("reinforcement_demon", soeSkip44, 1));
            demon.AddRange(LevelsOf("sharpening_demon", new[] { 40, 60, 70 }, 1));
            demon.AddRange(LevelsOf("combo_mastery_demon", new[] { 52, 64, 74 }, 1));

            // Second registration for the same race and Warchanter pairs already passed in the
            // loop above; RegisterHpBoost passes them a third time.
            ClassSkills.RegisterThird(Race.Human, Discipline.Warchanter, human.ToArray());
            ClassSkills.RegisterThird(Race.Elf, Discipline.Warchanter, elf.ToArray());
            ClassSkills.RegisterThird(Race.Demon, Discipline.Warchanter, demon.ToArray());
        }

        /// <summary>Shared tank shield mastery: vanguard gets level 52 rank 7 for 74000 SP; bulwark gets none.</summary>
        private static void RegisterTankShieldMastery()
        {
            // Registers both tank disciplines for every race, even though only Vanguard receives
            // an entry.
            foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
            {
                foreach (var tank in new[] { Discipline.Bulwark, Discipline.Vanguard })
                {
                    // Bulwark is still registered, with an empty array from Array.Empty rather
                    // than being skipped; Vanguard gets one skill at level 52, rank 7, for 74000
                    // SP.
                    ClassSkills.RegisterThird(race, tank, tank == Discipline.Vanguard
                        ? new[] { new ClassSkill("tank_shield_mastery", 52, 7, 74000) }
                        : Array.Empty<ClassSkill>());
                }
            }
        }

        /// <summary>
        /// Shared HP boost: all three races carry the same skill on identical tree lines.
        /// </summary>
        private static void RegisterHpBoost()
        {
            // Position i in a level array picks sp[i], so every SP array must match its level
            // array's length, or sp[i] throws IndexOutOfRangeException when ToArray runs the
            // Select.
            var warrior = new[] { 43, 49, 55, 62, 66, 70, 74 };
            var buffer = new[] { 40, 44, 48, 52, 56, 62, 70 };
            // SP per rank.
            var bufferSp = new[] { 36000, 43000, 64000, 74000, 81000, 170000, 390000 };
            // Ravager and Warlord costs differ only in the first two values, 35000/50000 against
            // 42000/65000.
            var ravagerSp = new[] { 35000, 50000, 80000, 170000, 280000, 390000, 880000 };
            var warlordSp = new[] { 42000, 65000, 80000, 170000, 280000, 390000, 880000 };

            foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
            {
                foreach (var (discipline, sp) in new[] { (Discipline.Ravager, ravagerSp), (Discipline.Warlord, warlordSp) })
                {
                    // Warrior ranks start at 4. Index 0 gives level 43, rank 4, at 35000 SP for
                    // Ravager or 42000 for Warlord, and index 6 gives level 74, rank 10, at 880000
                    // SP.
                    ClassSkills.RegisterThird(race, discipline, warrior.Select((lvl, i) =>
                        new ClassSkill("hp_boost", lvl, i + 4, sp[i])).ToArray());
                }

                // Warchanter ranks start at 1: level 40 is rank 1 for 36000 SP, and level 70 is
                // rank 7 for 390000 SP.
                ClassSkills.RegisterThird(race, Discipline.Warchanter, buffer.Select((lvl, i) =>
                    new ClassSkill("hp_boost", lvl, i + 1, bufferSp[i])).ToArray());
            }
        }


        /// <summary>
        /// Third-class magus skills: a shared spirit and elemental core, plus arcane
        /// spells for humans, frost spells for elves and witch spells for demons.
        /// </summary>
        private static void RegisterNuker3rd()
        {
            // Same fourteen levels as soe in RegisterWarchanterBuffs, declared again because
            // locals are not shared between methods.
            var soe = new[] { 40, 44, 48, 52, 56, 58, 60, 62, 64, 66, 68, 70, 72, 74 };
            // Named tuple arrays reused as groups for calm_spirit and restore_spirit; ShipGrp is
            // also called below with tuples listed inline.
            var sharedShips = new (int Level, int Slot)[] { (40, 1), (48, 2), (56, 3), (62, 4), (68, 5), (74, 6) };
            var sharedRestore4Slot = new (int Level, int Slot)[] { (40, 2), (52, 3), (58, 4), (66, 5) };

            // The core list is copied into each race list below, so race spells never reach the
            // core or the other races.
            var core = new List<ClassSkill>();
            core.AddRange(ShipGrp("calm_spirit", sharedShips));
            core.AddRange(ShipGrp("restore_spirit", sharedRestore4Slot));
            core.AddRange(ShipGrp("phase_shift", (52, 1), (62, 2), (72, 3)));
            // Three SoeOf groups, each over all fourteen soe levels.
            core.AddRange(SoeOf("elemental_blast", soe, 1));
            core.AddRange(SoeOf("quick_blast", soe, 1));
            core.AddRange(SoeOf("elemental_wave", soe, 1));
            // elemental_burst and thunderstorm both end at 74 but start at 58 and 62.
            core.AddRange(ShipGrp("elemental_burst", (58, 1), (66, 2), (74, 3)));
            core.AddRange(ShipGrp("thunderstorm", (62, 1), (70, 2), (74, 3)));

            var human = new List<ClassSkill>(core);
            // Human arcane set is a full soe group, a three-step group from 52 to 72 and a single
            // level-74 burst.
            human.AddRange(SoeOf("arcane_wave", soe, 1));
            human.AddRange(ShipGrp("arcane_void", (52, 1), (62, 2), (72, 3)));
            human.Add(new ClassSkill("arcane_burst", 74, 1));

            var elf = new List<ClassSkill>(core);
            elf.AddRange(SoeOf("frost_pierce", soe, 1));
            // Elves get only one soe group plus frost_burst, the shortest of the three race lists.
            elf.Add(new ClassSkill("frost_burst", 74, 1));

            var demon = new List<ClassSkill>(core);
            // Demons get two full soe groups and pyro_burst at 74.
            demon.AddRange(SoeOf("witches_curse", soe, 1));
            demon.AddRange(SoeOf("witches_scarecrow", soe, 1));
            demon.Add(new ClassSkill("pyro_burst", 74, 1));

            // Magus is registered once per race, unlike Warchanter.
            ClassSkills.RegisterThird(Race.Human, Discipline.Magus, human.ToArray());
            ClassSkills.RegisterThird(Race.Elf, Discipline.Magus, elf.ToArray());
            ClassSkills.RegisterThird(Race.Demon, Discipline.Magus, demon.ToArray());
        }
    }
}
