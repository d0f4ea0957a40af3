/*
 * Describes one class learning one skill at a level; its cost methods charge the row's own
 * override when set and otherwise ask the skill definition for its price at SkillLevel.
 */
namespace Game.Shared;

/// <summary>One row = one class learning one skill.</summary>
public readonly record struct ClassSkill(
    /// <summary>Stable key of the skill.</summary>
    string SkillId,
    int LearnLevel,
    /// <summary>Skill level to grant.</summary>
    int SkillLevel = 1,
    /// <summary>Override the skill's SpTable cost for this class only. Null = use def.</summary>
    int? SpCost = null,
    /// <summary>Override GoldTable cost for this class only. Null = use def.</summary>
    int? GoldCost = null,
    /// <summary>Skill ids this row replaces.</summary>
    string[]? Replaces = null)
{
    /// <summary>The cost to charge, resolving <see cref="SpCost"/> against the skill's own
    /// price at <see cref="SkillLevel"/>. Null means "use the table"; a value overrides it.</summary>
    public int SpCostFor(SkillDef def) => SpCost ?? def.SpCostAt(SkillLevel);

    /// <summary>
    /// Only null falls back, so a GoldCost of 0 makes the skill free; the int override widens to
    /// long.
    /// </summary>
    public long GoldCostFor(SkillDef def) => GoldCost ?? def.GoldCostAt(SkillLevel);
}
