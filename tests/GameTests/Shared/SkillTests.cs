/*
 * Covers the per-level accessors of SkillDef, which read a level's override or fall back to the
 * base values, along with the SkillMath formulas. It also covers class-skill cost overrides and
 * the small rule records for charges, drops and reward rates. Def builds a fighter skill with
 * fixed base values (MpCost 10, cooldown 30, range 200, power 40, duration 600), so each assertion
 * can tell a level's value from the base.
 */
using Game.Shared;
using Xunit;

namespace Game.Tests.Shared;

public class SkillTests
{
    /// <summary>
    /// Both arrays default to null, which the tests use for a skill with no levels and no base
    /// magnitudes.
    /// </summary>
    private static SkillDef Def(SkillLevel[] levels = null, EffectMagnitude[] magnitudes = null) =>
        new("s", "Base", BaseClass.Fighter, SkillEffect.None, MpCost: 10, CastTicks: 5, CooldownTicks: 30,
            Range: 200f, Power: 40, DurationTicks: 600, Magnitudes: magnitudes, Levels: levels, Description: "base");

    [Fact]
    public void LevelAccessors_FallBackByTheirOwnRule()
    {
        // The single SkillLevel is level 1, so levels count from 1.
        var def = Def(new[]
        {
            new SkillLevel { Name = "", MpCost = 0, CooldownTicks = 0, DurationTicks = 900, Description = "", Power = 55, Range = -5f },
        });
        // A missing level (0, or past the end) reads the base everywhere.
        Assert.Equal(("Base", 10, 40), (def.NameAt(2), def.MpCostAt(0), def.PowerAt(2)));
        // Name falls back on empty; description does not.
        Assert.Equal("Base", def.NameAt(1));
        Assert.Equal("", def.DescriptionAt(1));
        // MpCost takes a present 0; cooldown takes only a positive value.
        Assert.Equal(0, def.MpCostAt(1));
        // A cooldown of 0 is not positive and falls back to 30, while duration 900 and power 55
        // take over. The range of -5 falls back to 200, and ResHpPctAt gives 0.3 when nothing
        // overrides it.
        Assert.Equal(30, def.CooldownTicksAt(1));
        Assert.Equal(900, def.DurationTicksAt(1));
        Assert.Equal(200f, def.RangeAt(1));
        Assert.Equal(55, def.PowerAt(1));
        Assert.Equal(0.3f, def.ResHpPctAt(1));
        Assert.Equal(0, def.GoldCostAt(1));
        // MaxLevel equals the number of level entries, and with only an empty name HasLevelNames
        // is false.
        Assert.Equal(1, def.MaxLevel);
        Assert.False(def.HasLevelNames);
    }

    [Fact]
    public void MagnitudeOf_SumsMatchesAndALevelArrayReplacesTheBase()
    {
        var hit = new EffectMagnitude(SkillEffect.PhysicalDamage, ModifierMode.Flat, 5f);
        var def = Def(
            new[] { new SkillLevel(), new SkillLevel { Magnitudes = System.Array.Empty<EffectMagnitude>() } },
            new[] { hit, hit with { Value = 3f }, hit with { Mode = ModifierMode.Percent } });
        // The base sum adds the Flat PhysicalDamage entries, 5 + 3 = 8, and skips the Percent one.
        // Level 2 has an empty array, which replaces the base and gives 0, and a skill with no
        // magnitudes also sums to 0.
        Assert.Equal(8f, def.MagnitudeOf(SkillEffect.PhysicalDamage, ModifierMode.Flat));
        Assert.Equal(0f, def.MagnitudeOf(SkillEffect.PhysicalDamage, ModifierMode.Flat, 2));
        Assert.Equal(0f, Def().MagnitudeOf(SkillEffect.PhysicalDamage, ModifierMode.Flat));
    }

    [Fact]
    public void SkillMath_RangeBandsCastTicksAndDamage()
    {
        var bowShot = new SkillDef("shot", "Shot", BaseClass.Fighter, SkillEffect.PhysicalDamage, 0, 0, 0, 800f, 10);
        // A bow shot of range 800 with 150 passed in becomes 350 for a Ranger with fourth argument
        // 10 and 900 for a SpellBow with 41. With no archetype the skill's 800 stands, and a
        // range-0 skill uses the 150 passed in.
        Assert.Equal(350f, SkillMath.EffectiveRange(bowShot, Archetype.Ranger, 150f, 10));
        Assert.Equal(900f, SkillMath.EffectiveRange(bowShot, Archetype.SpellBow, 150f, 41));
        Assert.Equal(800f, SkillMath.EffectiveRange(bowShot, null, 150f, 41));
        Assert.Equal(150f, SkillMath.EffectiveRange(bowShot with { Range = 0f }, Archetype.Ranger, 150f));
        // AdjustedCastTicks gives 9 for (10, 35) and 2 for (0, 25), so even zero cast ticks come
        // out above zero here.
        Assert.Equal(9, SkillMath.AdjustedCastTicks(10, 35));
        Assert.Equal(2, SkillMath.AdjustedCastTicks(0, 25));
        // PhysicalSkillDamage floors at 1 for zero inputs, SpellFailChance(1, 90) is 0.8, and
        // HealAmount gives 0 when its first argument is 0.
        Assert.Equal(1, SkillMath.PhysicalSkillDamage(0, 0f, 500f));
        Assert.Equal(0.8f, SkillMath.SpellFailChance(1, 90));
        Assert.Equal(0, SkillMath.HealAmount(0, 100, 2f));
    }

    [Fact]
    public void SkillMath_HostileAndPhysical()
    {
        var plain = Def();
        // The plain skill has effect None and counts as friendly. The AnyDebuff effect, the Debuff
        // category or a hostile stack level each make it hostile, and IsContestedDebuff says true
        // for it when asked about ContestCc.
        Assert.False(SkillMath.IsHostile(plain));
        Assert.True(SkillMath.IsHostile(plain with { Effect = SkillEffect.AnyDebuff }));
        Assert.True(SkillMath.IsHostile(plain with { Category = SkillCategory.Debuff }));
        Assert.True(SkillMath.IsContestedDebuff(plain, SkillEffect.ContestCc));
        // A hostile stack level makes the skill hostile.
        Assert.True(SkillMath.IsHostile(plain with
        {
            Levels = new[] { new SkillLevel() },
            StackLevels = new[] { new StackLevel(SkillEffect.ContestCc) },
        }));
        // Setting DebuffSchool to Physical makes IsPhysical true, and the default school does not.
        Assert.True(SkillMath.IsPhysical(plain with { DebuffSchool = DebuffSchool.Physical }));
        Assert.False(SkillMath.IsPhysical(plain));
    }

    [Fact]
    public void ClassSkillCosts_OverrideElseTheSkillsPriceAtItsLevel()
    {
        var def = Def(new[] { new SkillLevel(), new SkillLevel { SpCost = 7, GoldCost = 900 } });
        // With no override, costs come from the skill's level at the row's SkillLevel, so level 2
        // gives SP 7 and gold 900. Explicit SpCost 3 and GoldCost 0 win, zero gold included. Level
        // 5 is past the two levels, and SpCostFor gives 1 there.
        Assert.Equal((7, 900L), (new ClassSkill("s", 20, 2).SpCostFor(def), new ClassSkill("s", 20, 2).GoldCostFor(def)));
        Assert.Equal((3, 0L), (new ClassSkill("s", 20, 2, SpCost: 3, GoldCost: 0).SpCostFor(def), new ClassSkill("s", 20, 2, 3, 0).GoldCostFor(def)));
        Assert.Equal(1, new ClassSkill("s", 20, 5).SpCostFor(def));
    }

    [Fact]
    public void ChargeDropAndRewardRules()
    {
        var rule = new ChargeRule("focus", new[] { 1, 2, 3 });
        // CapAt clamps the level into the array: -4 reads the first cap 1, 9 reads the last cap 3,
        // and 2 reads index 1, so levels count from 1. A rule with no caps gives 0.
        Assert.Equal((1, 3, 2), (rule.CapAt(-4), rule.CapAt(9), rule.CapAt(2)));
        Assert.Equal(0, new ChargeRule("none").CapAt(1));

        var drop = new DropEntry("x", 1f, MaxLevel: 20);
        // MaxLevel 20 admits level 1 and rejects 21, and a MinLevel of 10 rejects 9.
        Assert.True(drop.AppliesAtLevel(1));
        Assert.False(drop.AppliesAtLevel(21));
        Assert.False((drop with { MinLevel = 10 }).AppliesAtLevel(9));

        // Default rates are neutral, while stopping gold drops or a 0.5 drop rate breaks
        // neutrality.
        Assert.True(new RewardRates().IsNeutral);
        Assert.False(new RewardRates(StopsGoldDrop: true).IsNeutral);
        Assert.False(new RewardRates(Drop: 0.5f).IsNeutral);
    }
}
