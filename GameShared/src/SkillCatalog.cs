/*
 * The skill catalog the class tables and the client read: the id of each stat buff cast, the healer
 * band ladders, the level and price arrays the higher-class tables ladder over, and a small table of
 * skill definitions looked up by id.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared;

public static class SkillCatalog
{
    /// <summary>The skill id of the buff cast behind a stat key, such as "atk_phys".</summary>
    public static string CastId(string key) => "buff_" + key;

    /// <summary>The third-class healer levels, 40 to 74.</summary>
    private static readonly int[] HealerThirdLevels = { 40, 44, 48, 52, 56, 58, 60, 62, 64, 66, 68, 70, 72, 74 };

    /// <summary>
    /// A healer ladder over the third-class levels, skipping the first <paramref name="skip"/> of
    /// them: the level at index i gets rank startRank + i. ("heal", 0, 1) gives ranks 1 to 14 and
    /// ("ultimate_heal", 5, 1) ranks 1 to 9 from level 58.
    /// </summary>
    public static IEnumerable<ClassSkill> HealerBands(string skillId, int skip, int startRank) =>
        HealerThirdLevels.Skip(skip).Select((lvl, i) => new ClassSkill(skillId, lvl, startRank + i));

    private static string TwinOf(Race race) => race.ToString().ToLowerInvariant() + "_healer_twins";

    /// <summary>A race's own third-class Lightbringer line.</summary>
    public static IEnumerable<ClassSkill> LightbringerTwinsFor(Race race) => HealerBands(TwinOf(race), 0, 1);

    /// <summary>The same line in the fourth class, laddered over the given levels from rank 15.</summary>
    public static IEnumerable<ClassSkill> LightbringerFourthTwinsFor(Race race, int[] levels) =>
        levels.Select((lvl, i) => new ClassSkill(TwinOf(race), lvl, 15 + i));

    // Fourth-class level lists.
    public static readonly int[] TankFourthEven = { 76, 78, 80, 82, 84, 86, 88, 90 };
    public static readonly int[] TankFourthOdd = { 77, 79, 81, 83, 85, 87, 89 };
    public static readonly int[] BufferFourthBands = { 76, 77, 78, 79, 80, 83, 84, 85, 86, 89 };
    public static readonly int[] BufferFourthEven = { 76, 78, 80, 82, 84, 86, 88, 90 };
    public static readonly int[] Warrior4thEven = { 76, 78, 80, 82, 84, 86, 88, 90 };
    public static readonly int[] W4PresenceLevels = { 80, 85, 90 };

    // Third-class level lists; the fourth-class ladders continue from the rank each one ends on.
    public static readonly int[] TankShieldShockLevels = { 40, 43, 46, 49, 52, 55, 58, 60, 62, 64, 66, 68, 70, 72, 74 };
    public static readonly int[] Warrior3rdLevels = { 40, 43, 46, 49, 52, 55, 58, 60, 62, 64, 66, 68, 70, 72, 74 };
    public static readonly int[] WaraoeSupportLevels = { 46, 58, 70 };
    public static readonly int[] WarriorFocusLevels = { 40, 52, 64 };
    public static readonly int[] FocusedBlastLevels = { 40, 46, 52, 58, 62, 66, 70, 74 };
    public static readonly int[] FocusedDoubleLevels = { 40, 43, 46, 49, 52, 55, 58, 62, 64, 66, 68, 70, 74 };
    public static readonly int[] FocusedTripleLevels = { 46, 49, 52, 55, 58, 62, 66, 68, 70, 74 };
    public static readonly int[] W3PresenceLevels = { 52, 66 };
    public static readonly int[] W3FrenzyLevels = { 40, 55, 70 };

    /// <summary>SP prices of the rogue and archer third-class rows.</summary>
    public static readonly int[] RogueSp = { 20400, 25900, 30900 };

    /// <summary>magic_swing's power at each rank, rank 1 first.</summary>
    public static readonly int[] MagicSwingPower = { 120, 135, 150, 165, 180, 195, 210, 225, 240, 255, 270 };

    /// <summary>
    /// The defined skills: one of each category and of each way a skill is shown, so every branch
    /// the client's effects and sounds take has a skill to take it.
    /// </summary>
    private static readonly Dictionary<string, SkillDef> Defs = new SkillDef[]
    {
        new("strike", "Strike", BaseClass.Fighter, SkillEffect.PhysicalDamage, 5, 0, 30, 150f, 40, Category: SkillCategory.WeaponAttack),
        new("shot", "Shot", BaseClass.Fighter, SkillEffect.PhysicalDamage, 5, 0, 30, 600f, 35, Category: SkillCategory.WeaponAttack, RequiredWeapon: WeaponType.Bow),
        new("stab", "Stab", BaseClass.Fighter, SkillEffect.PhysicalDamage, 5, 0, 30, 150f, 45, Category: SkillCategory.Physical, Fx: SkillFx.Slash),
        new("magic_bolt", "Magic Bolt", BaseClass.Mage, SkillEffect.None, 8, 20, 20, 600f, 50, Category: SkillCategory.Magic),
        new("holy_ray", "Holy Ray", BaseClass.Mage, SkillEffect.None, 20, 25, 40, 600f, 90, Category: SkillCategory.Magic, Fx: SkillFx.Beam),
        new("heal", "Heal", BaseClass.Mage, SkillEffect.None, 15, 20, 30, 600f, 120, Category: SkillCategory.Heal),
        new("restore_mana", "Restore Mana", BaseClass.Mage, SkillEffect.None, 10, 20, 100, 600f, 60, Category: SkillCategory.Heal),
        new(CastId("atk_phys"), "Might", BaseClass.Mage, SkillEffect.None, 10, 20, 30, 600f, 0, DurationTicks: 12000, Category: SkillCategory.Buff),
        new("provoke", "Provoke", BaseClass.Fighter, SkillEffect.ContestCc, 10, 0, 100, 300f, 0, DurationTicks: 50, Category: SkillCategory.Debuff),
        new("fighter_spirit_mastery", "Fighter Spirit Mastery", BaseClass.Fighter, SkillEffect.None, 0, 0, 0, 0f, 0, Fx: SkillFx.None),
    }.ToDictionary(d => d.Id);

    /// <summary>The skill with this id, or null.</summary>
    public static SkillDef Get(string id) => id != null && Defs.TryGetValue(id, out var def) ? def : null;
}
