/*
 * Builds, for each race and fourth-advancement discipline, an array of ClassSkill entries and
 * hands it to ClassSkills.RegisterFourth. Each entry pairs a skill id with the character level it
 * unlocks at and, where given, a rank. Most entries come from local ladder helpers that walk a
 * level array and number ranks upward from a start rank, so one call expands into one entry per
 * level. Each discipline first builds a shared list, then copies or concatenates it per race, so
 * race-specific additions never leak into the shared part.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared
{
    /// <summary>
    /// Registers the 4th-job skill tables for every race and discipline.
    /// </summary>
    public static partial class ClassSkillTables
    {
        /// <summary>
        /// Ten unlock levels from 76 to 89, with 81, 82, 87 and 88 left out. A ladder over it
        /// yields ten entries, so ranks run from the start rank to start + 9. The magus and warrior
        /// ladders below also read it.
        /// </summary>
        internal static readonly int[] HealerFourthBands = { 76, 77, 78, 79, 80, 83, 84, 85, 86, 89 };

        /// <summary>
        /// Thirteen levels, 76–80 and 83–90, skipping only 81 and 82. A ladder starting at rank 10
        /// over it ends at rank 22 at level 90.
        /// </summary>
        internal static readonly int[] HealerFourthEven = { 76, 77, 78, 79, 80, 83, 84, 85, 86, 87, 88, 89, 90 };

        private static void RegisterLightbringerFourth()
        {
            // Pairs the i-th level of bands with rank startLevel + i, so startLevel is the first
            // rank, not a level. Example: holy_ray over HealerFourthBands from 15 gives level 76
            // rank 15, level 77 rank 16, up to level 89 rank 24.
            ClassSkill[] Ladder(string skill, int[] bands, int startLevel) =>
                bands.Select((lvl, i) => new ClassSkill(skill, lvl, startLevel + i)).ToArray();

            // Human and Demon add ManaBless, and Elf and Demon add Fortitude. Both are ladders
            // over HealerFourthEven, with ranks 4–16 and 5–17 respectively.
            ClassSkill[] ManaBless() => Ladder("mana_blessing", HealerFourthEven, 4);
            ClassSkill[] Fortitude() => Ladder(SkillCatalog.CastId("cc_res_phys"), HealerFourthEven, 5);

            // Skills every race's Lightbringer receives. Nothing modifies it after this block, and
            // the Concat calls below read it without changing it, so each of the three
            // registrations gets spine plus only its own extras.
            var spine = new List<ClassSkill>();
            spine.AddRange(Ladder("holy_ray", HealerFourthBands, 15));
            spine.AddRange(Ladder("great_heal", HealerFourthBands, 15));
            spine.AddRange(Ladder("party_great_heal", HealerFourthBands, 15));
            spine.AddRange(Ladder("ultimate_heal", HealerFourthEven, 10));
            spine.AddRange(Ladder("conceal", HealerFourthBands, 2));
            spine.AddRange(Ladder("ultimate_party_heal", HealerFourthEven, 10));
            spine.AddRange(Ladder("mana_ray", HealerFourthEven, 11));
            spine.AddRange(Ladder("mana_strain", HealerFourthEven, 12));
            spine.AddRange(Ladder("weapon_break", HealerFourthEven, 5));
            spine.AddRange(HealerTier("resurrection", new[] { (76, 17), (80, 18) }));
            spine.AddRange(HealerTier("resurrection_field", new[] { (76, 5), (80, 6) }));
            spine.AddRange(HealerTier("antidote", new[] { (76, 10) }));
            spine.Add(new ClassSkill("healers_shield_mastery", 76));
            spine.Add(new ClassSkill("arcane_resistance", 76));
            spine.Add(new ClassSkill("holy_blessing", 78));
            spine.Add(new ClassSkill("holy_soul", 76));
            spine.Add(new ClassSkill("rite_of_preservation", 83));
            spine.Add(new ClassSkill("urgent_great_heal", 83));
            spine.AddRange(HealerTier("healers_power", new[] { (80, 1), (83, 2), (85, 3), (87, 4), (90, 5) }));

            // Concat is lazy. ToArray materialises spine plus the Human extras into a fresh array
            // at this call, so the later registrations that reuse spine are unaffected.
            ClassSkills.RegisterFourth(Race.Human, Discipline.Lightbringer, spine
                .Concat(ManaBless())
                .Concat(SkillCatalog.LightbringerFourthTwinsFor(Race.Human, HealerFourthEven))
                .Concat(Ladder("quick_great_heal", HealerFourthBands, 15))
                .Concat(Ladder("gravity", HealerFourthEven, 15))
                .Concat(HealerTier("life_mark", new[] { (78, 1), (83, 2) }))
                .Concat(new ClassSkill[]
                {
                    new ClassSkill("life_restoration", 83),
                })
                .ToArray());
            // Elf swaps ManaBless for Fortitude. Its healer_party_blessing opens only at level 83
            // and climbs ranks 1–8 through level 90.
            ClassSkills.RegisterFourth(Race.Elf, Discipline.Lightbringer, spine
                .Concat(Fortitude())
                .Concat(SkillCatalog.LightbringerFourthTwinsFor(Race.Elf, HealerFourthEven))
                .Concat(Ladder("healer_blessing", HealerFourthBands, 15))
                .Concat(Ladder("bind", HealerFourthEven, 15))
                .Concat(Ladder("healer_party_blessing", new[] { 83, 84, 85, 86, 87, 88, 89, 90 }, 1))
                .Concat(HealerTier("holy_mark", new[] { (78, 1), (83, 2) }))
                .Concat(new ClassSkill[]
                {
                    new ClassSkill("elven_restoration", 83),
                })
                .ToArray());
            // Demon is the only race that takes both ManaBless and Fortitude, and it does not call
            // SkillCatalog.LightbringerFourthTwinsFor.
            ClassSkills.RegisterFourth(Race.Demon, Discipline.Lightbringer, spine
                .Concat(ManaBless())
                .Concat(Fortitude())
                .Concat(Ladder("healing_totem", HealerFourthBands, 15))
                .Concat(Ladder("armor_break", HealerFourthEven, 15))
                .Concat(HealerTier("blood_mark", new[] { (78, 1), (83, 2) }))
                .Concat(new ClassSkill[]
                {
                    new ClassSkill("spirit_restoration", 83),
                })
                .ToArray());
        }

        private static void RegisterWarchanterFourth()
        {
            // Same level-to-rank ladder as in RegisterLightbringerFourth, declared again locally:
            // ranks start at startLevel and rise by one per level.
            ClassSkill[] Ladder(string skill, int[] bands, int startLevel) =>
                bands.Select((lvl, i) => new ClassSkill(skill, lvl, startLevel + i)).ToArray();

            var bufferBands = SkillCatalog.BufferFourthBands;
            var bufferEven = SkillCatalog.BufferFourthEven;

            var spine = new List<ClassSkill>();
            spine.AddRange(Ladder("harmony_of_restoration", bufferEven, 15));
            spine.AddRange(Ladder("wc_soul_reinforcement", bufferEven, 2));
            spine.AddRange(Ladder("wc_arcane_feral_protection", bufferEven, 2));
            spine.AddRange(Ladder("shrouding_hymn", bufferBands, 2));
            spine.AddRange(BufferTier("npc_harmony_protection", new[] { (76, 6) }));
            spine.AddRange(BufferTier("npc_harmony_wizard", new[] { (77, 6), (78, 7), (79, 8) }));
            // The explicit levels 77–83 give ranks 1–7.
            spine.AddRange(Ladder("harmony_of_the_soul", new[] { 77, 78, 79, 80, 81, 82, 83 }, 1));
            spine.Add(new ClassSkill("harmony_of_madness", 83));
            spine.Add(new ClassSkill("urgent_lesser_heal", 83));
            spine.AddRange(BufferTier("harmony_mark", new[] { (79, 1), (83, 2) }));

            // Each race starts from its own copy of spine, so adding to chanter, bladedancer or
            // danceweaver leaves spine and the other two races untouched.
            var chanter = new List<ClassSkill>(spine);
            chanter.Add(new ClassSkill("buffer_shield_mastery", 76));
            chanter.AddRange(SignatureTier(new[] { (76, 15), (80, 20), (83, 23), (90, 24) }));
            chanter.AddRange(Ladder("sound_smash", bufferBands, 14));
            chanter.AddRange(Ladder("acoustic_bash", bufferBands, 14));
            chanter.AddRange(Ladder("reinforcement", bufferEven, 14));
            // Four unlock levels yield ranks 4–7 (76→4, 80→5, 86→6, 90→7). The Elf and Demon
            // sharpening ladders below follow the same pattern.
            chanter.AddRange(Ladder("sharpening", new[] { 76, 80, 86, 90 }, 4));

            var bladedancer = new List<ClassSkill>(spine);
            // Elf has no buffer_shield_mastery, and it has three race ladders where Human and
            // Demon have four.
            bladedancer.AddRange(SignatureTier(new[] { (76, 15), (80, 21), (83, 23) }));
            bladedancer.AddRange(Ladder("magic_stab", bufferBands, 14));
            bladedancer.AddRange(Ladder("reinforcement_elf", bufferEven, 14));
            bladedancer.AddRange(Ladder("sharpening_elf", new[] { 76, 80, 86, 90 }, 4));

            var danceweaver = new List<ClassSkill>(spine);
            danceweaver.AddRange(SignatureTier(new[] { (76, 18), (80, 24), (82, 25), (84, 26) }));
            danceweaver.AddRange(Ladder("sound_smash", bufferBands, 14));
            danceweaver.AddRange(Ladder("acoustic_shock", bufferBands, 14));
            danceweaver.AddRange(Ladder("reinforcement_demon", bufferEven, 14));
            danceweaver.AddRange(Ladder("sharpening_demon", new[] { 76, 80, 86, 90 }, 4));

            // The lists chanter, bladedancer and danceweaver go to Human, Elf and Demon
            // respectively, all under the one Warchanter discipline.
            ClassSkills.RegisterFourth(Race.Human, Discipline.Warchanter, chanter.ToArray());
            ClassSkills.RegisterFourth(Race.Elf, Discipline.Warchanter, bladedancer.ToArray());
            ClassSkills.RegisterFourth(Race.Demon, Discipline.Warchanter, danceweaver.ToArray());
        }

        private static void RegisterArcherFourth()
        {
            // Shared archer base, then one distinct set per race.
            var shared = new List<ClassSkill>();
            shared.AddRange(ArcherLadder("archer_twin_arrows", 16));
            shared.AddRange(ArcherLadder("explosive_arrow", 16));
            shared.Add(new ClassSkill("heavy_arrow", 84));
            shared.Add(new ClassSkill("archer_arrow_barrage", 85));
            // Same four-argument overpower entry as in the RegisterDual4th backbone.
            shared.Add(new ClassSkill("overpower", 76, 2, 6500000));

            // Each race gets its own copy of shared, so its traps, magic arrow and masteries stay
            // out of the other lists.
            var sharpshooter = new List<ClassSkill>(shared);
            sharpshooter.AddRange(ArcherLadder("poison_trap", 16));
            sharpshooter.AddRange(ArcherLadder("archer_human_magic_arrow", 16));
            sharpshooter.Add(new ClassSkill("bow_damage_mastery", 76));
            sharpshooter.Add(new ClassSkill("dazzling_arrow", 85));

            var trapper = new List<ClassSkill>(shared);
            trapper.AddRange(ArcherLadder("binding_trap", 16));
            trapper.AddRange(ArcherLadder("archer_elf_magic_arrow", 16));
            trapper.Add(new ClassSkill("bow_management_mastery", 76));
            trapper.Add(new ClassSkill("healing_arrow", 85));

            var hunter = new List<ClassSkill>(shared);
            hunter.AddRange(ArcherLadder("bleeding_trap", 16));
            hunter.AddRange(ArcherLadder("archer_demon_magic_arrow", 16));
            hunter.Add(new ClassSkill("bow_swift_mastery", 76));
            hunter.Add(new ClassSkill("bleeding_arrow", 85));

            // Each race registers under its own discipline rather than under one shared archer
            // discipline.
            ClassSkills.RegisterFourth(Race.Human, Discipline.Sharpshooter, sharpshooter.ToArray());
            ClassSkills.RegisterFourth(Race.Elf, Discipline.Trapper, trapper.ToArray());
            ClassSkills.RegisterFourth(Race.Demon, Discipline.Hunter, hunter.ToArray());
        }

        private static void RegisterDual4th()
        {
            // Static local functions capture nothing from the method. Ladder works as elsewhere,
            // and Identity always yields three entries at levels 80, 85 and 90 with ranks 1, 2 and
            // 3.
            static ClassSkill[] Ladder(string id, int[] levels, int startRung) =>
                levels.Select((lv, i) => new ClassSkill(id, lv, startRung + i)).ToArray();
            static ClassSkill[] Identity(string id) =>
                new[] { 80, 85, 90 }.Select((lv, i) => new ClassSkill(id, lv, i + 1)).ToArray();

            // Every level from 76 to 90 gives 15 entries, so a ladder from rank 16 ends at rank 30
            // at level 90.
            int[] all = { 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90 };
            var backbone = new List<ClassSkill>
            {
                new("assassination_instinct", 76),
                new("perfect_strike", 80),
                new("brutal_strike", 80),
                new("overpower", 76, 2, 6500000),
            };
            // Each list is a separate copy of backbone, so the stabs added below stay with one
            // race.
            var nullblade = new List<ClassSkill>(backbone);
            var phantom   = new List<ClassSkill>(backbone);
            var venom     = new List<ClassSkill>(backbone);
            nullblade.AddRange(Ladder("killing_stab", all, 16));
            nullblade.AddRange(Ladder("heavy_stab", all, 16));
            nullblade.Add(new ClassSkill("magical_armor", 83));
            phantom.AddRange(Ladder("killing_stab", all, 16));
            phantom.AddRange(Ladder("swift_stab", all, 16));
            // Nullblade gets no Identity skill, while Elf and Demon each get one three-step
            // Identity skill.
            phantom.AddRange(Identity("anti_physical"));
            phantom.Add(new ClassSkill("dodge", 83));
            venom.AddRange(Ladder("venom_stab", all, 16));
            venom.AddRange(Ladder("venom_burst", all, 16));
            venom.AddRange(Identity("duel_expertise"));
            venom.Add(new ClassSkill("demon_contract", 83));

            ClassSkills.RegisterFourth(Race.Human, Discipline.Nullblade, nullblade.ToArray());
            ClassSkills.RegisterFourth(Race.Elf, Discipline.Phantom, phantom.ToArray());
            ClassSkills.RegisterFourth(Race.Demon, Discipline.Venomweaver, venom.ToArray());
        }

        private static void RegisterMagusFourth()
        {
            // Ladders over HealerFourthBands: a start rank of 15 gives ranks 15–24 across its ten
            // levels.
            ClassSkill[] ManaLadder(string skill, int startRung) =>
                HealerFourthBands.Select((lvl, i) => new ClassSkill(skill, lvl, startRung + i)).ToArray();
            // Three steps at levels 80, 85 and 90. elemental_burst from 4 gets ranks 4, 5 and 6,
            // and the race spell empowerments from 1 get 1, 2 and 3.
            ClassSkill[] Ult(string skill, int startRung) =>
                new[] { 80, 85, 90 }.Select((lv, i) => new ClassSkill(skill, lv, startRung + i)).ToArray();
            var sharedMana = new List<ClassSkill>();
            sharedMana.AddRange(ManaLadder("elemental_blast", 15));
            sharedMana.AddRange(ManaLadder("quick_blast", 15));
            sharedMana.AddRange(ManaLadder("elemental_wave", 15));
            sharedMana.AddRange(Ult("elemental_burst", 4));
            sharedMana.AddRange(Ult("thunderstorm", 4));
            sharedMana.Add(new ClassSkill("mage_shield_mastery", 76));
            sharedMana.AddRange(MagusTier("force_empowerment", new[] { (78, 1), (80, 2), (82, 3) }));
            sharedMana.Add(new ClassSkill("mana_barrier", 85));
            // The race lists copy sharedMana, so their additions never change it. Demon gets two
            // ManaLadder skills where Human and Elf get one, and only Human adds a MagusTier skill
            // of its own.
            var humanMana = new List<ClassSkill>(sharedMana);
            humanMana.AddRange(ManaLadder("arcane_wave", 15));
            humanMana.AddRange(MagusTier("arcane_void", new[] { (76, 4), (80, 5), (85, 6), (90, 7) }));
            humanMana.AddRange(Ult("arcane_burst", 2));
            humanMana.AddRange(Ult("nuker_human_spell_empowerment", 1));
            var elfMana = new List<ClassSkill>(sharedMana);
            elfMana.AddRange(ManaLadder("frost_pierce", 15));
            elfMana.AddRange(Ult("frost_burst", 2));
            elfMana.AddRange(Ult("nuker_elf_spell_empowerment", 1));
            var demonMana = new List<ClassSkill>(sharedMana);
            demonMana.AddRange(ManaLadder("witches_curse", 15));
            demonMana.AddRange(ManaLadder("witches_scarecrow", 15));
            demonMana.AddRange(Ult("pyro_burst", 2));
            demonMana.AddRange(Ult("nuker_demon_spell_empowerment", 1));

            ClassSkills.RegisterFourth(Race.Human, Discipline.Magus, humanMana.ToArray());
            ClassSkills.RegisterFourth(Race.Elf, Discipline.Magus, elfMana.ToArray());
            ClassSkills.RegisterFourth(Race.Demon, Discipline.Magus, demonMana.ToArray());
        }

        private static void RegisterWarriorFourth()
        {
            ClassSkill[] Ladder(string id, int[] levels, int startRung) =>
                levels.Select((lv, n) => new ClassSkill(id, lv, startRung + n)).ToArray();
            // The warrior main ladders reuse the healer's ten-level array, while the hp and
            // presence level arrays come from SkillCatalog.
            var bands = HealerFourthBands;
            var hp = SkillCatalog.Warrior4thEven;
            var presence = SkillCatalog.W4PresenceLevels;

            // warrior_charge, at level 76 and rank 2, goes to both Ravager and Warlord for every
            // race before any other warrior entry here.
            foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
            {
                foreach (var discipline in new[] { Discipline.Ravager, Discipline.Warlord })
                {
                    ClassSkills.RegisterFourth(race, discipline, new ClassSkill[]
                    {
                        new ClassSkill("warrior_charge", 76, 2),
                    });
                }
            }
            // Warlord receives several RegisterFourth calls per race, in this order: the charge
            // above, these four level-80 skills, the common list, then the race shout.
            foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
            {
                ClassSkills.RegisterFourth(race, Discipline.Warlord, new ClassSkill[]
                {
                    new ClassSkill("warrior_charge_normal", 80),
                    new ClassSkill("flash_step", 80),
                    new ClassSkill("charge_n_shock", 80),
                    new ClassSkill("warrior_charge_aoe", 80),
                });
            }

            // Shared Warlord list. shocking_javelin ranks run 1–10, while the shout and whirlwind
            // ranks run 16–25 over the same ten levels.
            var common = new List<ClassSkill>();
            common.AddRange(Ladder("shocking_shout", bands, 16));
            common.AddRange(Ladder("shocking_javelin", bands, 1));
            common.AddRange(Ladder("waraoe_wirlwind", bands, 16));
            common.Add(new ClassSkill("master_of_combat", 76));
            // Two entries share an id at different levels: taunting_shout is rank 3 from level 80
            // and rank 4 from level 90. final_stand likewise has ranks 4 and 5.
            common.Add(new ClassSkill("taunting_shout", 80, 3));
            common.Add(new ClassSkill("taunting_shout", 90, 4));
            common.Add(new ClassSkill("final_stand", 80, 4));
            common.Add(new ClassSkill("final_stand", 90, 5));
            common.AddRange(Ladder("hp_boost", hp, 11));
            foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
            {
                // ToArray inside the loop gives each race its own array built from common.
                ClassSkills.RegisterFourth(race, Discipline.Warlord, common.ToArray());
            }

            // Race-specific shout ladder over the hp levels, starting at rank 16, with one
            // level-80, rank-4 support skill appended. Append is lazy, and ToArray materialises
            // the result.
            ClassSkills.RegisterFourth(Race.Human, Discipline.Warlord, Ladder("shattering_shout", hp, 16)
                .Append(new ClassSkill("waraoe_support", 80, 4)).ToArray());
            ClassSkills.RegisterFourth(Race.Demon, Discipline.Warlord, Ladder("breaking_shout", hp, 16)
                .Append(new ClassSkill("waraoe_blood_support", 80, 4)).ToArray());
            ClassSkills.RegisterFourth(Race.Elf, Discipline.Warlord, Ladder("crippling_shout", hp, 16)
                .Append(new ClassSkill("waraoe_life_support", 80, 4)).ToArray());

            // ravagerBase is empty, so each Ravager list starts empty and holds only its own
            // race's entries.
            var ravagerBase = new List<ClassSkill>();
            var ravager = new List<ClassSkill>(ravagerBase);
            // Each race's presence ladder starts at rank 3 over the same presence levels.
            ravager.AddRange(Ladder("champion_presence", presence, 3));
            ravager.AddRange(Ladder("warrior_human_slash", bands, 16));
            ravager.AddRange(Ladder("focused_blast", hp, 9));
            ravager.AddRange(Ladder("focused_double_slash", bands, 14));
            // Over the ten band levels, focused_double_slash takes ranks 14–23 and
            // focused_tripple_slash takes ranks 11–20.
            ravager.AddRange(Ladder("focused_tripple_slash", bands, 11));
            ravager.Add(new ClassSkill("focus_force", 78));
            ravager.Add(new ClassSkill("focus_limit", 78));
            var demonRavager = new List<ClassSkill>(ravagerBase);
            demonRavager.AddRange(Ladder("berserker_presence", presence, 3));
            demonRavager.AddRange(Ladder("warrior_demon_slash", bands, 16));
            demonRavager.AddRange(Ladder("sword_shock", bands, 16));
            demonRavager.AddRange(Ladder("demonic_smash", bands, 16));
            demonRavager.Add(new ClassSkill("parry", 78));
            var elfRavager = new List<ClassSkill>(ravagerBase);
            elfRavager.AddRange(Ladder("saints_presence", presence, 3));
            elfRavager.AddRange(Ladder("warrior_elf_slash", bands, 16));
            elfRavager.AddRange(Ladder("warrior_sword_dance", bands, 16));
            elfRavager.AddRange(Ladder("sword_blast", hp, 9));
            elfRavager.Add(new ClassSkill("saints_blessing", 78));
            ClassSkills.RegisterFourth(Race.Human, Discipline.Ravager, ravager.ToArray());
            ClassSkills.RegisterFourth(Race.Demon, Discipline.Ravager, demonRavager.ToArray());
            ClassSkills.RegisterFourth(Race.Elf, Discipline.Ravager, elfRavager.ToArray());
        }
    }
}
