/*
 * Builds, once per process, the tables of which skills and ranks each race and class path may
 * learn at each character level. Each ClassSkill holds a skill id, a level and, in most entries, a
 * rank. The static constructor is the single entry point. It registers the first-class fighter and
 * mage tables for every race in Races, then runs the second-class, third-class, fourth-class and
 * passive-ladder groups in that fixed order. Each group calls ClassSkills.Register, RegisterFourth
 * or RegisterFourthShared, keyed by base class and archetype or by fourth-class discipline, and
 * branches by race where the lines differ.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared;

/// <summary>
/// Per-class skill-learning tables, registered once at class-load time.
///
/// First class (every race):
///   - Fighter 5:  fighter_spirit_mastery, strike, stab, shot
///   - Fighter 10: strike, stab, shot
///   - Fighter 15: strike, stab, shot
///   - Mage 7:     magic_bolt, atk_phys
///   - Mage 14:    magic_bolt, def_phys
/// 2nd class
///   - Fighter: Tank (shield line plus provoke, or charm for Elves), Warrior (smash line),
///     Rogue (piercing_stab / precise_shot line).
///   - Mage:    Healer (holy_bolt / heal / quick_heal / party_heal line),
///     Nuker (elemental_bolt / quick_bolt line).
/// </summary>
public static partial class ClassSkillTables
{
    /// <summary>
    /// Static field initializers run before the static constructor body, so this array is already
    /// filled when the first-class loops read it; other methods spell the same three races out
    /// inline.
    /// </summary>
    private static readonly Race[] Races = { Race.Human, Race.Elf, Race.Demon };

    private static void RegisterHumanMage()
    {
    }

    /// <summary>
    /// Registers the Mage Healer archetype in two passes: the full list for every race, then
    /// holy_spike and monster_knowledge_active for Humans and Demons only, through a second
    /// Register call on the same race, class and archetype.
    /// </summary>
    private static void RegisterHealers()
    {
        foreach (var r in new[] { Race.Human, Race.Elf, Race.Demon })
        {
            // The four main lines climb one rank every five levels, so heal is rank 1 at 20 and
            // rank 4 at 35; the CastId entries each name one rank at one level, and interrupt
            // appears twice, rank 1 at 20 and rank 2 at 25.
            ClassSkills.Register(r, BaseClass.Mage, Archetype.Healer, new ClassSkill[]
            {
                new("holy_bolt", 20, 1),
                new("holy_bolt", 25, 2),
                new("holy_bolt", 30, 3),
                new("holy_bolt", 35, 4),
                new("heal", 20, 1),
                new("heal", 25, 2),
                new("heal", 30, 3),
                new("heal", 35, 4),
                new("quick_heal", 20, 1),
                new("quick_heal", 25, 2),
                new("quick_heal", 30, 3),
                new("quick_heal", 35, 4),
                new("party_heal", 20, 1),
                new("party_heal", 25, 2),
                new("party_heal", 30, 3),
                new("party_heal", 35, 4),
                new(SkillCatalog.CastId("atk_phys"), 20, 2),
                new(SkillCatalog.CastId("spd_move"), 20, 2),
                new(SkillCatalog.CastId("spd_cast"), 20, 1),
                new(SkillCatalog.CastId("interrupt"), 20, 1),
                new(SkillCatalog.CastId("def_phys"), 25, 2),
                new(SkillCatalog.CastId("cc_res_mag"), 25, 1),
                new(SkillCatalog.CastId("atk_mag"), 25, 2),
                new(SkillCatalog.CastId("interrupt"), 25, 2),
                new(SkillCatalog.CastId("crit_rate"), 25, 4),
                new(SkillCatalog.CastId("vamp"), 30, 2),
                new(SkillCatalog.CastId("spd_eva"), 30, 2),
                new(SkillCatalog.CastId("spd_move"), 30, 3),
                new(SkillCatalog.CastId("accuracy"), 30, 1),
                new(SkillCatalog.CastId("hp_regen"), 35, 2),
                new(SkillCatalog.CastId("def_mag"), 35, 1),
                new(SkillCatalog.CastId("spd_cast"), 35, 2),
                new("holy_frenzy", 35, 1),
                new("antidote", 20, 1),
                new("antidote", 35, 2),
                new("restore_mana", 30, 1),
                new("restore_mana", 35, 2),
                new("resurrection", 20, 1),
                new("resurrection", 30, 2),
            });
        }
        // Humans and Demons also get the holy_spike line.
        foreach (var r in new[] { Race.Human, Race.Demon })
        {
            ClassSkills.Register(r, BaseClass.Mage, Archetype.Healer, new ClassSkill[]
            {
                new("holy_spike", 20, 1),
                new("holy_spike", 25, 2),
                new("holy_spike", 30, 3),
                new("holy_spike", 35, 4),
                new("monster_knowledge_active", 35, 1),
            });
        }
    }

    /// <summary>
    /// Calling any static member of a class that has a static constructor runs that constructor
    /// first, and only once, so calling this empty method ensures every table is registered.
    /// </summary>
    public static void Touch() { }

    /// <summary>
    /// Every level from 76 to 90 inclusive, fifteen entries; ArcherLadder walks it.
    /// </summary>
    internal static readonly int[] EveryFourthLevel = { 76,77,78,79,80,81,82,83,84,85,86,87,88,89,90 };
    /// <summary>
    /// Only the even levels of that range, eight entries from 76 to 90.
    /// </summary>
    internal static readonly int[] EvenFourthLevels = { 76,78,80,82,84,86,88,90 };

    /// <summary>
    /// Runs once, on first access to the class; the first-class tables pass a null archetype, and
    /// the group methods are called only after them.
    /// </summary>
    static ClassSkillTables()
    {
        foreach (var r in Races)
        {
            // The three fighter attack lines share levels 5, 10 and 15 with ranks 1, 2 and 3,
            // while fighter_spirit_mastery comes only at level 5.
            ClassSkills.Register(r, BaseClass.Fighter, null, new ClassSkill[]
            {
                new("fighter_spirit_mastery", 5, 1),
                new("strike", 5, 1),
                new("stab",   5, 1),
                new("shot",   5, 1),
                new("strike", 10, 2),
                new("stab",   10, 2),
                new("shot",   10, 2),
                new("strike", 15, 3),
                new("stab",   15, 3),
                new("shot",   15, 3),
            });
        }
        foreach (var r in Races)
        {
            // magic_bolt starts at rank 2 on level 7 and reaches rank 3 at 14, alongside one
            // CastId entry at each of those levels.
            ClassSkills.Register(r, BaseClass.Mage, null, new ClassSkill[]
            {
                new("magic_bolt", 7, 2),
                new(SkillCatalog.CastId("atk_phys"), 7, 1),
                new("magic_bolt", 14, 3),
                new(SkillCatalog.CastId("def_phys"), 14, 1),
            });
        }

        // The higher-class groups run after the first-class tables, and in this order.
        RegisterSecondClasses();
        RegisterThirdClasses();
        RegisterFourthClasses();
        RegisterPassiveLadders();
    }

    /// <summary>
    /// Registers the second-class archetypes: Tank, Warrior, Rogue and Nuker inside the race loop,
    /// then the Healer tables after it.
    /// </summary>
    private static void RegisterSecondClasses()
    {
        // Tank takes two Register calls per race: a shield list in which shield_shock climbs ranks
        // 1 to 4 every four levels from 24 to 36, and a debuff list chosen by race, charm for Elf
        // and provoke otherwise, on the same steps. Warrior's smash and Rogue's two lines reach
        // rank 5 at 36, and Nuker's two bolts climb every five levels from 20 to 35.
        foreach (var r in new[] { Race.Human, Race.Elf, Race.Demon })
        {
            // Tank
            ClassSkills.Register(r, BaseClass.Fighter, Archetype.Tank, new ClassSkill[]
            {
                new("tank_shield_mastery", 20, 1),
                new("defensive_wall", 20, 1),
                //   SHIELD DEFENSE
                new("shield_shock", 24, 1),
                new("tank_shield_mastery",28, 2),
                new("shield_shock", 28, 2),
                new("shield_shock", 32, 3),
                new("shield_shock", 36, 4),
            });
            //   DEBUFF — Elves get charm, the others provoke
            ClassSkills.Register(r, BaseClass.Fighter, Archetype.Tank, r == Race.Elf
                ? new ClassSkill[] { new("charm",     24, 1), new("charm",     28, 2), new("charm",     32, 3), new("charm",     36, 4) }
                : new ClassSkill[] { new("provoke",   24, 1), new("provoke",   28, 2), new("provoke",   32, 3), new("provoke",   36, 4) });
            // Warrior
            ClassSkills.Register(r, BaseClass.Fighter, Archetype.Warrior, new ClassSkill[]
            {
                new("smash", 20, 1),
                new("hp_boost",      20, 1),
                new("overpower",     20, 1),
                new("single_mark",   20, 1),
                new("smash", 24, 2),
                new("smash", 28, 3),
                new("battle_regeneration",   28, 1),
                new("hp_boost",      28, 2),
                new("smash", 32, 4),
                new("battle_presence",       32, 1),
                new("monster_knowledge_active",         32, 1),
                new("smash", 36, 5),
                new("battle_defence",        36, 1),
                new("battle_resilience",        36, 1),
                new("hp_boost",      36, 3),
            });

            // Rogue
            ClassSkills.Register(r, BaseClass.Fighter, Archetype.Rogue, new ClassSkill[]
            {
                new("piercing_stab", 20, 1),
                new("precise_shot", 20, 1),
                new("sprint",            20, 1),
                new("piercing_stab", 24, 2),
                new("precise_shot", 24, 2),
                new("piercing_stab", 28, 3),
                new("precise_shot", 28, 3),
                new("evasion_boost",         28, 1),
                new("piercing_stab", 32, 4),
                new("precise_shot", 32, 4),
                new("piercing_stab", 36, 5),
                new("precise_shot", 36, 5),
                new("bow_expertise",     36, 1),
            });
            // Main Mage — Nuker branch.
            ClassSkills.Register(r, BaseClass.Mage, Archetype.Nuker, new ClassSkill[]
            {
                new("elemental_bolt", 20, 1),  new("quick_bolt", 20, 1),
                new("elemental_bolt",  25, 2), new("quick_bolt",  25, 2),
                new("restore_spirit",          25, 1),
                new("elemental_bolt",  30, 3), new("quick_bolt",  30, 3),
                new("elemental_bolt",  35, 4), new("quick_bolt",  35, 4),
            });
        }
        // The Healer tables are registered after the loop, so for every race they follow that
        // race's Nuker table.
        RegisterHealers();
        RegisterHumanMage();
    }

    /// <summary>
    /// Called once from the static constructor, and runs each third-class registration in the order
    /// listed.
    /// </summary>
    private static void RegisterThirdClasses()
    {
        RegisterNuker3rd();
        RegisterLightbringer();
        RegisterWarchanter();
        RegisterWarchanterBuffs();
        RegisterPreservation();
        RegisterHideKit();
        RegisterTankShieldMastery();
        RegisterHpBoost();
        RegisterWhisps();
        RegisterBulwark();
        RegisterWarriorAndArcherKits();
        RegisterDual3rd();
        RegisterArcher3rd();
        RegisterWarrior3rd();
    }

    /// <summary>
    /// RegisterSharedFourth runs first, ahead of every per-discipline fourth-class table.
    /// </summary>
    private static void RegisterFourthClasses()
    {
        RegisterSharedFourth();
        RegisterLightbringerFourth();
        RegisterWarchanterFourth();
        RegisterBulwarkFourth();
        RegisterArcherFourth();
        RegisterDual4th();
        RegisterWarriorFourth();
        RegisterSkillMasteriesFourth();
        RegisterMagusFourth();
    }

    /// <summary>4th-class master lines: reuse_reset_momentum / lasting_enchantment at 76,
    /// double_mastery at 81.</summary>
    private static void RegisterSkillMasteriesFourth()
    {
        // Ravager and Warlord get overpower at rank 3, level 76, on top of reuse_reset_momentum at
        // 76 and double_mastery at 81.
        var warriors = new Discipline[] { Discipline.Ravager, Discipline.Warlord };
        var tricksters = new Discipline[] { Discipline.Sharpshooter, Discipline.Trapper, Discipline.Hunter };
        // For these two disciplines lasting_enchantment at 76 is the only master line.
        var supports = new Discipline[] { Discipline.Lightbringer, Discipline.Warchanter };

        foreach (var r in new[] { Race.Human, Race.Elf, Race.Demon })
        {
            foreach (var d in warriors)
                ClassSkills.RegisterFourth(r, d, new ClassSkill("overpower", 76, 3), new ClassSkill("reuse_reset_momentum", 76), new ClassSkill("double_mastery", 81));
            foreach (var d in supports)
                ClassSkills.RegisterFourth(r, d, new ClassSkill("lasting_enchantment", 76));
            // Magus
            ClassSkills.RegisterFourth(r, Discipline.Magus, new ClassSkill("reuse_reset_momentum", 76), new ClassSkill("lasting_enchantment", 76));
            // These three disciplines get the same pair of masteries as the warrior ones, but without
            // overpower.
            foreach (var d in tricksters)
                ClassSkills.RegisterFourth(r, d, new ClassSkill("reuse_reset_momentum", 76), new ClassSkill("double_mastery", 81));
        }
        // Race-specific disciplines
        foreach (var (r, d) in new[] { (Race.Human, Discipline.Nullblade), (Race.Elf, Discipline.Phantom), (Race.Demon, Discipline.Venomweaver) })
            ClassSkills.RegisterFourth(r, d, new ClassSkill("reuse_reset_momentum", 76), new ClassSkill("double_mastery", 81));
    }

    /// <summary>
    /// Builds one Bulwark list per race, each a shared skeleton plus that race's lines, and
    /// registers each list with a single call.
    /// </summary>
    private static void RegisterBulwarkFourth()
    {
        // Turns a level list into a ladder: entry i gets the i-th level and rank startRung + i.
        // For example, perfect_whisp over {80,82,84,86,88,90} starting at 1 yields ranks 1 to 6 at
        // those six levels. Ranks rise by one per band, whatever the gap between levels.
        ClassSkill[] Ladder(string skill, int[] bands, int startRung)
            => bands.Select((lvl, i) => new ClassSkill(skill, lvl, startRung + i)).ToArray();

        // The even and odd level lists come from SkillCatalog; each race ladders most lines on
        // everyTwo and one whisp line on odd.
        var everyTwo = SkillCatalog.TankFourthEven;
        var odd = SkillCatalog.TankFourthOdd;
        // The shared skeleton, laddered at the EVEN bands:
        var shared = new List<ClassSkill>()
        {
            new("vital_organ_protection", 80),
        };
        // The start rung differs per line, so the first band grants stay at rank 16 but magic_wall
        // at rank 1.
        shared.AddRange(Ladder("stay",        everyTwo, 16));
        shared.AddRange(Ladder("shield_shock",     everyTwo, 20));
        shared.AddRange(Ladder("defensive_wall",      everyTwo,  3));
        shared.AddRange(Ladder("magic_wall",     everyTwo,  1));
        shared.AddRange(Ladder("grapple",           everyTwo,  1));
        shared.Add(new("tauting_wall", 80));
        shared.AddRange(Ladder("perfect_whisp",       new[] {80,82,84,86,88,90}, 1));
        shared.AddRange(LevelRanks("whisp_mastery", (83, 2)));
        shared.Add(new("undying_will", 83));
        // The two backlash sets use the same first numbers, 77, 80 and 83, but second numbers 1 to
        // 3 in backlashAll and 4 to 6 in backlashHalf; Human and Demon take the first set, Elf the
        // second.
        var backlashAll = LevelRanks("backlash", (77,1), (80,2), (83,3)).ToArray();
        var backlashHalf = LevelRanks("backlash", (77,4), (80,5), (83,6)).ToArray();
        // Per-race take:
        // Human
        var human = new List<ClassSkill>(shared);
        // Each race list begins as a copy of shared, so these AddRange calls change neither the
        // skeleton nor another race's list; Human ladders provoke from rank 20 and binding_whisp
        // on the odd bands.
        human.AddRange(Ladder("provoke",    everyTwo, 20));
        human.AddRange(Ladder("mass_provoke", everyTwo, 16));
        human.AddRange(Ladder("shield_smash_rate", everyTwo, 16));
        human.AddRange(Ladder("numbing_shock",      everyTwo,  1));
        human.AddRange(Ladder("taunting_whisp",    everyTwo,  9));
        human.AddRange(Ladder("binding_whisp",     odd,  9));
        human.AddRange(backlashAll);
        // Elf
        var elf = new List<ClassSkill>(shared);
        // Elf swaps in charm, freeze and silencing_shock, and takes healing_whisp on the odd
        // bands.
        elf.AddRange(Ladder("charm", everyTwo, 20));
        elf.AddRange(Ladder("freeze", everyTwo, 16));
        elf.AddRange(Ladder("shield_smash_rate", everyTwo, 16));
        elf.AddRange(Ladder("silencing_shock", everyTwo, 1));
        elf.AddRange(Ladder("charming_whisp", everyTwo, 9));
        elf.AddRange(Ladder("healing_whisp", odd, 9));
        elf.AddRange(backlashHalf);
        // Demon
        var demon = new List<ClassSkill>(shared);
        // Demon keeps provoke and numbing_shock as Human does, but uses intimidate,
        // shield_smash_power and the two breaking whisps.
        demon.AddRange(Ladder("provoke", everyTwo, 20));
        demon.AddRange(Ladder("intimidate", everyTwo, 16));
        demon.AddRange(Ladder("shield_smash_power", everyTwo, 16));
        demon.AddRange(Ladder("numbing_shock", everyTwo, 1));
        demon.AddRange(Ladder("armor_breaking_whisp", everyTwo, 9));
        demon.AddRange(Ladder("weapon_breaking_whisp", odd, 9));
        demon.AddRange(backlashAll);
        // ToArray copies each list only after all of its lines have been added, so every race is
        // registered with its complete set.
        ClassSkills.RegisterFourth(Race.Human, Discipline.Bulwark, human.ToArray());
        ClassSkills.RegisterFourth(Race.Elf, Discipline.Bulwark, elf.ToArray());
        ClassSkills.RegisterFourth(Race.Demon, Discipline.Bulwark, demon.ToArray());
    }

    private static void RegisterSharedFourth()
    {
        // Passed once through RegisterFourthShared, with no race or discipline argument: two lines
        // at 76 and three at 83, none of them given an explicit rank.
        ClassSkills.RegisterFourthShared(new[]
        {
            new ClassSkill("strong_body",     76),
            new ClassSkill("strong_mind",         76),
            new ClassSkill("arcane_protection",   83),
            new ClassSkill("magic_proficiency",   83),
            new ClassSkill("physical_proficiency", 83),
        });
    }
}
