/*
 * Builds the skill lists for each race's third advanced discipline and passes each finished array
 * to ClassSkills.RegisterThird. Each Register method follows the same pattern. It fills a shared
 * base list, copies that list once per race or discipline with the List constructor, and then
 * appends the skills that only that list gets. The rows pair a skill id with a level and a rank,
 * and some rows also carry two cost values. Helpers at the end expand level arrays or (level,
 * rank) tuples into rows, and look up the level-keyed costs of magic_swing ranks.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared;

public static partial class ClassSkillTables
{
    private static void RegisterLightbringer()
    {
        // band is only a shorter handle for the SkillCatalog.HealerBands method group. Every call
        // passes a skill id and two integers, and the rows it returns are appended as they come.
        var band = SkillCatalog.HealerBands;
        var shared = new List<ClassSkill>();
        shared.AddRange(band("holy_ray", 0, 1));
        shared.AddRange(band("great_heal", 0, 1));
        shared.AddRange(band("party_great_heal", 0, 1));
        shared.AddRange(band("resurrection", 0, 3));
        shared.AddRange(band("restore_mana", 0, 3));
        // Take(4) keeps only the first four urgent_heal rows that band returns. For example, if it
        // yields six rows, the last two never reach any Lightbringer list.
        shared.AddRange(band("urgent_heal", 1, 1).Take(4).ToArray());
        shared.AddRange(band("ultimate_heal", 5, 1));
        shared.AddRange(band("ultimate_party_heal", 5, 1));
        shared.AddRange(LevelRanks("resurrection_field", (44, 1), (58, 2), (66, 3), (74, 4)));
        shared.AddRange(LevelRanks("antidote", (44, 3), (52, 4), (58, 5), (62, 6), (66, 7), (70, 8), (74, 9)));
        shared.AddRange(band("mana_ray", 4, 1));
        shared.AddRange(band("mana_strain", 3, 1));
        shared.AddRange(LevelRanks("meditation", (56, 1), (60, 2), (64, 3), (68, 4)));
        shared.AddRange(LevelRanks("weapon_break", (62, 1), (66, 2), (70, 3), (74, 4)));
        shared.Add(new ClassSkill("conceal", 40, 1));
        // These ids come from SkillCatalog.CastId with a stat key instead of a literal id, so the
        // stored skill name is whatever CastId returns for that key.
        shared.AddRange(LevelRanks(SkillCatalog.CastId("atk_phys"), (40, 3)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("def_phys"), (44, 3)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("atk_mag"), (44, 3), (52, 4)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("def_mag"), (44, 3), (52, 4)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("accuracy"), (40, 2), (48, 3), (56, 4)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("spd_eva"), (44, 3), (52, 4)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("spd_as"), (44, 1), (52, 3)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("spd_cast"), (48, 3)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("vamp"), (44, 3), (58, 4), (72, 5)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("interrupt"), (44, 3), (52, 5), (60, 6), (68, 7)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("crit_rate"), (44, 5), (52, 6)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("crit_dmg"), (40, 4), (48, 5), (56, 6)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("mcrit_rate"), (62, 3), (70, 6)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("hp_max"), (44, 1), (48, 2), (52, 3), (56, 4), (64, 5), (70, 6)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("mp_max"), (44, 1), (48, 2), (52, 3), (56, 4), (62, 5), (70, 6)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("hp_regen"), (48, 4), (56, 6)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("mp_regen"), (40, 2), (48, 4), (56, 6)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("cc_res_mag"), (40, 2), (48, 3), (56, 4)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("cc_res_phys"), (40, 1), (52, 2), (64, 3), (72, 4)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("shield_block"), (40, 1), (48, 2), (56, 3), (62, 4), (66, 5), (70, 6)));
        shared.AddRange(LevelRanks(SkillCatalog.CastId("shield_def"), (58, 1), (66, 2), (72, 3)));
        shared.Add(new ClassSkill("holy_frenzy", 52, 2));
        shared.AddRange(LevelRanks("mana_blessing", (58, 1), (66, 2), (72, 3)));
        shared.AddRange(LevelRanks("great_might", (58, 1), (66, 2), (72, 3)));
        shared.AddRange(LevelRanks("great_bulwark", (58, 1), (66, 2), (72, 3)));

        // shared itself is never changed here. Each Concat chain builds a fresh sequence and
        // ToArray snapshots it, so every race gets all the shared rows plus only its own extras.
        // Demon gets three extra bands where Human and Elf get two.
        ClassSkills.RegisterThird(Race.Human, Discipline.Lightbringer, shared.Concat(band("quick_great_heal", 0, 1)).Concat(band("gravity", 0, 1)).Concat(SkillCatalog.LightbringerTwinsFor(Race.Human)).ToArray());
        ClassSkills.RegisterThird(Race.Elf, Discipline.Lightbringer, shared.Concat(band("healer_blessing", 0, 1)).Concat(band("bind", 0, 1)).Concat(SkillCatalog.LightbringerTwinsFor(Race.Elf)).ToArray());
        ClassSkills.RegisterThird(Race.Demon, Discipline.Lightbringer, shared.Concat(band("healing_totem", 0, 1)).Concat(band("armor_break", 0, 1)).Concat(band("mana_totem", 3, 1)).Concat(SkillCatalog.LightbringerTwinsFor(Race.Demon)).ToArray());
    }

    /// <summary>
    /// The Warchanter lists have no shared base: each race gets four rank-1 skills, one each at
    /// levels 40, 44, 48 and 52.
    /// </summary>
    private static void RegisterWarchanter()
    {
        ClassSkills.RegisterThird(Race.Human,
            Discipline.Warchanter,
            new ClassSkill[] {
            new ClassSkill("arcane_lance", 40, 1),
            new ClassSkill("grand_anthem", 44, 1),
            new ClassSkill("renewing_verse", 48, 1),
            new ClassSkill("resonance", 52, 1) });
        ClassSkills.RegisterThird(Race.Elf,
            Discipline.Warchanter,
            new ClassSkill[] {
            new ClassSkill("starlight_lance", 40, 1),
            new ClassSkill("sylvan_anthem", 44, 1),
            new ClassSkill("dawn_verse", 48, 1),
            new ClassSkill("harmony", 52, 1) });
        ClassSkills.RegisterThird(Race.Demon,
            Discipline.Warchanter,
            new ClassSkill[] {
            new ClassSkill("spirit_lance", 40, 1),
            new ClassSkill("war_anthem", 44, 1),
            new ClassSkill("spirit_verse", 48, 1),
            new ClassSkill("totemic_bond", 52, 1) });
    }

    /// <summary>
    /// Each tuple becomes one row in the order given: Item1 is the level and Item2 the rank. For
    /// example, ("x", (40, 1), (48, 2)) yields two rows, and no tuples yields an empty array.
    /// </summary>
    internal static ClassSkill[] LevelRanks(string skill, params (int, int)[] rows) => rows.Select(r => new ClassSkill(skill, r.Item1, r.Item2)).ToArray();

    private static void RegisterWarriorAndArcherKits()
    {
        var combatShared = new System.Collections.Generic.List<ClassSkill>();
        if (combatShared.Count > 0)
            foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
                ClassSkills.RegisterThird(race, Discipline.Warlord, combatShared.ToArray());
    }

    /// <summary>
    /// The same race and discipline pair reaches RegisterThird several times in this method, once
    /// per batch. Warlord gets the base batch, warrior_charge, the shout batch and a race-specific
    /// batch.
    /// </summary>
    private static void RegisterWarrior3rd()
    {
        // waraoeRungs is one level array reused by many Warlord and Ravager skills, so every one
        // of those skills shares the same level steps.
        var waraoeRungs = SkillCatalog.Warrior3rdLevels;

        // warriorShared holds the rows that both warrior disciplines start from. It is copied
        // rather than shared, so the additions made for one discipline never show up in the other.
        var warriorShared = new System.Collections.Generic.List<ClassSkill>();
        warriorShared.AddRange(LevelLadder("final_stand", new[] { 40, 52, 60 }, 1));
        warriorShared.AddRange(LevelLadder("battle_regeneration", new[] { 40, 49, 58 }, 2));
        warriorShared.AddRange(LevelLadder("battle_resilience", new[] { 49, 62 }, 2));
        warriorShared.AddRange(LevelLadder("monster_knowledge_active", new[] { 40, 46, 52, 58, 64 }, 2));
        warriorShared.Add(new ClassSkill("overpower", 40, 2));

        // new List(warriorShared) copies the elements, so adding battle_presence ranks 2 and 3 and
        // battle_defence ranks 2 and 3 here leaves warriorShared and warlordShared unchanged.
        var ravShared = new System.Collections.Generic.List<ClassSkill>(warriorShared);
        ravShared.Add(new ClassSkill("battle_presence", 46, 2));
        ravShared.Add(new ClassSkill("battle_presence", 55, 3));
        ravShared.Add(new ClassSkill("battle_defence", 43, 2));
        ravShared.Add(new ClassSkill("battle_defence", 52, 3));

        var warlordShared = new System.Collections.Generic.List<ClassSkill>(warriorShared);
        // Warlord alone gets battle_regeneration ranks 5 and 6, at levels 64 and 70, on top of the
        // base rows.
        warlordShared.Add(new ClassSkill("battle_regeneration", 64, 5));
        warlordShared.Add(new ClassSkill("battle_regeneration", 70, 6));

        // Every race gets the same Ravager and Warlord base rows. ToArray runs per call, so each
        // registration receives its own array.
        foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
        {
            ClassSkills.RegisterThird(race, Discipline.Ravager, ravShared.ToArray());
            ClassSkills.RegisterThird(race, Discipline.Warlord, warlordShared.ToArray());
        }

        // warrior_charge at level 40, rank 1 is registered in six separate calls: three races
        // times two disciplines.
        foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
            foreach (var disc in new[] { Discipline.Ravager, Discipline.Warlord })
            {
                var singles = new System.Collections.Generic.List<ClassSkill>()
                {
                    new("warrior_charge", 40, 1),
                };
                ClassSkills.RegisterThird(race, disc, singles.ToArray());
            }

        // shouts goes to Warlord for all three races. taunting_shout appears twice, as rank 1 at
        // level 52 and rank 2 at level 74.
        var shouts = new System.Collections.Generic.List<ClassSkill>() { new("battle_revival", 70, 1), new("taunting_shout", 52, 1), new("taunting_shout", 74, 2) };
        shouts.AddRange(LevelLadder("shocking_shout", waraoeRungs, 1));
        shouts.AddRange(LevelLadder("waraoe_wirlwind", waraoeRungs, 1));
        foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
            ClassSkills.RegisterThird(race, Discipline.Warlord, shouts.ToArray());

        // Each race's Warlord also gets its own support skill on SkillCatalog.WaraoeSupportLevels
        // and its own shout on waraoeRungs. Concat keeps the support rows ahead of the shout rows.
        ClassSkills.RegisterThird(Race.Human, Discipline.Warlord, LevelLadder("waraoe_support", SkillCatalog.WaraoeSupportLevels, 1).Concat(LevelLadder("shattering_shout", waraoeRungs, 1)).ToArray());
        ClassSkills.RegisterThird(Race.Demon, Discipline.Warlord, LevelLadder("waraoe_blood_support", SkillCatalog.WaraoeSupportLevels, 1).Concat(LevelLadder("breaking_shout", waraoeRungs, 1)).ToArray());
        ClassSkills.RegisterThird(Race.Elf, Discipline.Warlord, LevelLadder("waraoe_life_support", SkillCatalog.WaraoeSupportLevels, 1).Concat(LevelLadder("crippling_shout", waraoeRungs, 1)).ToArray());

        // humanRavager is used only for Human Ravager. The two focus skills share the
        // WarriorFocusLevels array.
        var humanRavager = new System.Collections.Generic.List<ClassSkill>();
        humanRavager.AddRange(LevelLadder("warrior_focus", SkillCatalog.WarriorFocusLevels, 1));
        humanRavager.AddRange(LevelLadder("focus_mastery", SkillCatalog.WarriorFocusLevels, 1));
        humanRavager.AddRange(LevelLadder("focused_blast", SkillCatalog.FocusedBlastLevels, 1));
        humanRavager.AddRange(LevelLadder("focused_double_slash", SkillCatalog.FocusedDoubleLevels, 1));
        humanRavager.AddRange(LevelLadder("focused_tripple_slash", SkillCatalog.FocusedTripleLevels, 1));
        humanRavager.AddRange(LevelLadder("champion_presence", SkillCatalog.W3PresenceLevels, 1));
        humanRavager.AddRange(LevelLadder("warrior_human_slash", waraoeRungs, 1));
        ClassSkills.RegisterThird(Race.Human, Discipline.Ravager, humanRavager.ToArray());

        // demonRavager is used only for Demon Ravager.
        var demonRavager = new System.Collections.Generic.List<ClassSkill>();
        demonRavager.AddRange(LevelLadder("berserker_presence", SkillCatalog.W3PresenceLevels, 1));
        demonRavager.AddRange(LevelLadder("warrior_demon_slash", waraoeRungs, 1));
        demonRavager.AddRange(LevelLadder("battle_frenzy", SkillCatalog.W3FrenzyLevels, 1));
        demonRavager.AddRange(LevelLadder("sword_shock", waraoeRungs, 1));
        demonRavager.AddRange(LevelLadder("demonic_smash", waraoeRungs, 1));
        ClassSkills.RegisterThird(Race.Demon, Discipline.Ravager, demonRavager.ToArray());

        // elfRavager is used only for Elf Ravager, and its sword_blast reuses the FocusedBlastLevels
        // steps.
        var elfRavager = new System.Collections.Generic.List<ClassSkill>();
        elfRavager.AddRange(LevelLadder("saints_presence", SkillCatalog.W3PresenceLevels, 1));
        elfRavager.AddRange(LevelLadder("warrior_elf_slash", waraoeRungs, 1));
        elfRavager.AddRange(LevelLadder("warrior_sword_dance", waraoeRungs, 1));
        elfRavager.AddRange(LevelLadder("sword_blast", SkillCatalog.FocusedBlastLevels, 1));
        ClassSkills.RegisterThird(Race.Elf, Discipline.Ravager, elfRavager.ToArray());
    }

    /// <summary>
    /// Each race receives a different rogue discipline. All three lists start as copies of dsShared
    /// and then take a race's stab, jump and lethal skills.
    /// </summary>
    private static void RegisterDual3rd()
    {
        // Skills on combatRungs get one row for each of the 15 levels from 40 to 74, while
        // lastRungs and lethalRungs give three rows each.
        var combatRungs = new[] { 40, 43, 46, 49, 52, 55, 58, 60, 62, 64, 66, 68, 70, 72, 74 };
        var lastRungs = new[] { 52, 60, 74 };
        var lethalRungs = new[] { 40, 60, 70 };

        var dsShared = new System.Collections.Generic.List<ClassSkill>();
        dsShared.Add(new ClassSkill("sprint", 46, 2));
        dsShared.Add(new ClassSkill("evasion_boost", 60, 2));
        dsShared.AddRange(LevelLadder("vital_points", new[] { 52, 64, 74 }, 1));
        // This overpower row uses the five-value form, with SkillCatalog.RogueSp[0] as the fourth
        // value and null as the fifth. Reading index 0 throws if RogueSp is empty.
        dsShared.Add(new ClassSkill("overpower", 40, 1, SkillCatalog.RogueSp[0], null));

        // Each discipline list copies dsShared first, so the shared rows always come before the
        // race's own skills.
        var nullbladeSkills = new System.Collections.Generic.List<ClassSkill>(dsShared);
        nullbladeSkills.AddRange(LevelLadder("killing_stab", combatRungs, 1));
        nullbladeSkills.AddRange(LevelLadder("heavy_stab", combatRungs, 1));
        nullbladeSkills.AddRange(LevelLadder("rouge_huamn_pahantom_jump", lastRungs, 1));
        nullbladeSkills.AddRange(LevelLadder("lethal_focus", lethalRungs, 1));

        var phantomSkills = new System.Collections.Generic.List<ClassSkill>(dsShared);
        phantomSkills.AddRange(LevelLadder("killing_stab", combatRungs, 1));
        phantomSkills.AddRange(LevelLadder("swift_stab", combatRungs, 1));
        phantomSkills.AddRange(LevelLadder("rouge_elf_pahantom_jump", lastRungs, 1));
        phantomSkills.AddRange(LevelLadder("lethal_precision", lethalRungs, 1));

        var venomweaverSkills = new System.Collections.Generic.List<ClassSkill>(dsShared);
        venomweaverSkills.AddRange(LevelLadder("venom_stab", combatRungs, 1));
        venomweaverSkills.AddRange(LevelLadder("venom_burst", combatRungs, 1));
        venomweaverSkills.AddRange(LevelLadder("rouge_demon_pahantom_jump", lastRungs, 1));
        venomweaverSkills.AddRange(LevelLadder("lethal_frenzy", lethalRungs, 1));

        // Only one discipline per race is registered here: Nullblade for Human, Phantom for Elf
        // and Venomweaver for Demon.
        ClassSkills.RegisterThird(Race.Human, Discipline.Nullblade, nullbladeSkills.ToArray());
        ClassSkills.RegisterThird(Race.Elf, Discipline.Phantom, phantomSkills.ToArray());
        ClassSkills.RegisterThird(Race.Demon, Discipline.Venomweaver, venomweaverSkills.ToArray());
    }

    /// <summary>
    /// The archer lists follow the rogue pattern: archerShared is copied three times, and each copy
    /// takes a race-specific focus skill, trap and magic arrow.
    /// </summary>
    private static void RegisterArcher3rd()
    {
        var combatRungs = new[] { 40, 43, 46, 49, 52, 55, 58, 60, 62, 64, 66, 68, 70, 72, 74 };
        var bowRungs = new[] { 58, 66, 74 };

        var archerShared = new System.Collections.Generic.List<ClassSkill>();
        archerShared.AddRange(LevelLadder("archer_twin_arrows", combatRungs, 1));
        archerShared.AddRange(LevelLadder("explosive_arrow", combatRungs, 1));
        archerShared.AddRange(LevelLadder("bow_blessing", bowRungs, 1));
        archerShared.AddRange(LevelLadder("bow_spirit", bowRungs, 1));
        // bow_expertise carries an inline fourth value of 37000 rather than one read from
        // SkillCatalog.
        archerShared.Add(new("bow_expertise", 52, 2, 37000, null));
        archerShared.Add(new("bow_stance", 60, 1));
        // This overpower row matches the rogue one, including the RogueSp[0] value and null.
        archerShared.Add(new("overpower", 40, 1, SkillCatalog.RogueSp[0], null));

        var sniperSkills = new System.Collections.Generic.List<ClassSkill>(archerShared);
        sniperSkills.AddRange(LevelLadder("bow_focus", bowRungs, 1));
        sniperSkills.AddRange(LevelLadder("poison_trap", combatRungs, 1));
        sniperSkills.AddRange(LevelLadder("archer_human_magic_arrow", combatRungs, 1));

        var trapperSkills = new System.Collections.Generic.List<ClassSkill>(archerShared);
        trapperSkills.AddRange(LevelLadder("archer_bow_swiftness", bowRungs, 1));
        trapperSkills.AddRange(LevelLadder("binding_trap", combatRungs, 1));
        trapperSkills.AddRange(LevelLadder("archer_elf_magic_arrow", combatRungs, 1));

        var hunterSkills = new System.Collections.Generic.List<ClassSkill>(archerShared);
        hunterSkills.AddRange(LevelLadder("bow_ferocity", bowRungs, 1));
        hunterSkills.AddRange(LevelLadder("bleeding_trap", combatRungs, 1));
        hunterSkills.AddRange(LevelLadder("archer_demon_magic_arrow", combatRungs, 1));

        // Each archer list is registered for exactly one race and discipline pair.
        ClassSkills.RegisterThird(Race.Human, Discipline.Sharpshooter, sniperSkills.ToArray());
        ClassSkills.RegisterThird(Race.Elf, Discipline.Trapper, trapperSkills.ToArray());
        ClassSkills.RegisterThird(Race.Demon, Discipline.Hunter, hunterSkills.ToArray());
    }

    /// <summary>
    /// Select runs lazily because no ToArray follows it, so MagicSwingCost and IndexOf run again
    /// each time the result is enumerated.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<ClassSkill> MagicSwingRows(params (int lvl, int power)[] rows) => rows.Select(r =>
    {
        var c = MagicSwingCost(r.lvl);
        var mp = c.mp;
        var cash = c.cash;
        // The rank is the power's position in SkillCatalog.MagicSwingPower plus one. A power at
        // index 2 becomes rank 3, and a power not in the array makes IndexOf return -1, which
        // gives rank 0.
        return new ClassSkill("magic_swing", r.lvl, System.Array.IndexOf(SkillCatalog.MagicSwingPower, r.power) + 1, mp, cash);
    });

    /// <summary>
    /// Walks EveryFourthLevel (76 to 90) in order: each level at index i gets rank startRung + i.
    /// With the default of 16, the first level is rank 16, the second rank 17, and so on.
    /// </summary>
    internal static ClassSkill[] ArcherLadder(string skill, int startRung = 16) => EveryFourthLevel
        .Select((lvl, i) => new ClassSkill(skill, lvl, startRung + i))
        .ToArray();

    /// <summary>
    /// Levels 76 to 79 cost mana plus 500,000 cash. Levels 80 to 86 cost cash only, rising step by
    /// step. Every other level, including those below 76, such as 75, falls to the default of (0,
    /// 50,000,000).
    /// </summary>
    internal static (int mp, int cash) MagicSwingCost(int lvl) => lvl switch
    {
        76 => (2_310_000, 500_000),
        77 => (3_560_000, 500_000),
        78 => (5_320_000, 500_000),
        79 => (25_900_000, 500_000),
        80 => (0, 2_500_000),
        81 => (0, 3_800_000),
        82 => (0, 5_000_000),
        83 => (0, 7_500_000),
        84 => (0, 15_000_000),
        85 => (0, 25_000_000),
        86 => (0, 37_500_000),
        _ => (0, 50_000_000),
    };
    /// <summary>
    /// Builds rows the same way as LevelRanks: Item1 becomes the level and Item2 the rank.
    /// </summary>
    internal static ClassSkill[] HealerTier(string skill, params (int, int)[] rows) => rows.Select(r => new ClassSkill(skill, r.Item1, r.Item2)).ToArray();

    /// <summary>
    /// Builds rows the same way as LevelRanks, one row per tuple in order.
    /// </summary>
    internal static ClassSkill[] BufferTier(string skill, params (int, int)[] rows) => rows.Select(r => new ClassSkill(skill, r.Item1, r.Item2)).ToArray();

    /// <summary>
    /// A ladder over a level array: the level at index i gets rank startRank + i, so ({40, 49, 58}, 2)
    /// gives ranks 2, 3 and 4. The buffer and magus lists call it by their own names.
    /// </summary>
    internal static ClassSkill[] LevelLadder(string skill, int[] levels, int startRank) =>
        levels.Select((lvl, i) => new ClassSkill(skill, lvl, startRank + i)).ToArray();
    internal static ClassSkill[] LevelsOf(string skill, int[] levels, int startRank) => LevelLadder(skill, levels, startRank);
    internal static ClassSkill[] SoeOf(string skill, int[] levels, int startRank) => LevelLadder(skill, levels, startRank);

    /// <summary>
    /// (level, rank) groups under the names the buffer, healer and magus lists use; each builds
    /// its rows as LevelRanks does.
    /// </summary>
    internal static ClassSkill[] BuffGrp(string skill, (int, int)[] rows) => LevelRanks(skill, rows);
    internal static ClassSkill[] MagusTier(string skill, (int, int)[] rows) => LevelRanks(skill, rows);
    internal static ClassSkill[] ShipGrp(string skill, params (int Level, int Slot)[] rows) => LevelRanks(skill, rows);

    /// <summary>The Warchanter's spirit slot, one rank per (level, rank) pair.</summary>
    internal static ClassSkill[] SpiritSlots((int, int)[] rows) => LevelRanks("spirit_slot", rows);

    /// <summary>The Warchanter's fourth-class signature song, one rank per (level, rank) pair.</summary>
    internal static ClassSkill[] SignatureTier((int, int)[] rows) => LevelRanks("harmony_signature", rows);
}
