/*
 * Exercises the tables that say which skills each race, base class, archetype and discipline
 * learns, and at what levels. The first test calls ClassSkillTables.Touch before reading
 * ClassSkills, because it expects that call to register the tables the lookups return. The other
 * tests cover the third-class catalog and how it remaps ids that have no row, the healer level
 * bands, the discipline pairs per archetype, and the rules that pick a skill's visual delivery and
 * hostility.
 */
using Game.Shared;
using Xunit;

namespace Game.Tests.Shared;

public class ClassSkillTests
{
    [Fact]
    public void Touch_RegistersEveryTableAndRepeatsAdd()
    {
        ClassSkillTables.Touch();
        // Elf Tank: the shield list, then the second Register call's charm list, then the passives.
        var tank = ClassSkills.For(Race.Elf, BaseClass.Fighter, Archetype.Tank);
        // Rows are ClassSkill(skill id, learn level, skill level) in registration order, so index
        // 6 still holds shield_shock and index 7 already holds charm.
        Assert.Equal(new ClassSkill("tank_shield_mastery", 20, 1), tank[0]);
        Assert.Equal(new ClassSkill("shield_shock", 36, 4), tank[6]);
        Assert.Equal(new ClassSkill("charm", 24, 1), tank[7]);
        // Tank gets no provoke row from these tables.
        Assert.DoesNotContain(tank, r => r.SkillId == "provoke");
        // Counts five rows that are either a holy_spike rank or monster_knowledge_active learned
        // at 35. Because && binds tighter than ||, the level test applies only to the second id.
        Assert.Equal(5, ClassSkills.For(Race.Human, BaseClass.Mage, Archetype.Healer).Count(r => r.SkillId == "holy_spike" || r.SkillId == "monster_knowledge_active" && r.LearnLevel == 35));

        // Human Warchanter third class gathers the buff list, its own list, the HP boosts and the
        // four rank-1 race skills.
        var chanter = ClassSkills.Third(Race.Human, Discipline.Warchanter);
        Assert.Contains(new ClassSkill("arcane_lance", 40, 1), chanter);
        // Unlike the plain rows, hp_boost carries a fourth argument, which sets SpCost.
        Assert.Contains(new ClassSkill("hp_boost", 70, 7, 390000), chanter);
        Assert.Contains(new ClassSkill("spirit_slot", 58, 14), chanter);
        Assert.Contains(new ClassSkill("resurrection", 40, 3), chanter);
        // arcane_lance is bound to race, so the Orc Warchanter list lacks it.
        Assert.DoesNotContain(ClassSkills.Third(Race.Orc, Discipline.Warchanter), r => r.SkillId == "arcane_lance");

        // Fourth-class ladders continue the third-class ranks.
        var archer = ClassSkills.Fourth(Race.Human, Discipline.Sharpshooter).Where(r => r.SkillId == "archer_twin_arrows").ToArray();
        // archer[0] and archer[^1] are the first and last rows of the ladder, learned at 76 with
        // rank 16 and at 90 with rank 30.
        Assert.Equal((76, 16), (archer[0].LearnLevel, archer[0].SkillLevel));
        Assert.Equal((90, 30), (archer[^1].LearnLevel, archer[^1].SkillLevel));
        // The Lightbringer third-class ranks of holy_ray top out at 14.
        Assert.Equal(14, ClassSkills.Third(Race.Human, Discipline.Lightbringer).Where(r => r.SkillId == "holy_ray").Max(r => r.SkillLevel));
        // Shared takes no race or class and returns five rows. Orc Magus has no fourth-class rows
        // and gets an empty list, not null.
        Assert.Equal(5, ClassSkills.Shared().Count);
        Assert.Empty(ClassSkills.Fourth(Race.Orc, Discipline.Magus));
    }

    [Fact]
    public void ThirdClassCatalog_ByIdPerParentAndRemapped()
    {
        var nullblade = ThirdClassCatalog.Get(105);
        // Rows are ThirdClassDef(id, name, race, parent id, discipline), and ForParent(3) lists
        // 105 and 106 in that order.
        Assert.Equal(new ThirdClassDef(105, "Human Nullblade", Race.Human, 3, Discipline.Nullblade), nullblade);
        Assert.Equal(new[] { 105, 106 }, ThirdClassCatalog.ForParent(3).Select(c => c.Id));
        // Parent 4 (Human Nuker) has one discipline, so 108 has no row and maps back to 107.
        Assert.Single(ThirdClassCatalog.ForParent(4));
        // Surviving maps an id without a row to its sibling, so 108 becomes 107, and returns 105
        // and -1 unchanged.
        Assert.Equal(107, ThirdClassCatalog.Surviving(108));
        Assert.Equal(105, ThirdClassCatalog.Surviving(105));
        Assert.Equal(-1, ThirdClassCatalog.Surviving(-1));
        // An unknown id gives null and an unknown parent gives an empty list. 27 classes count as
        // playable.
        Assert.Null(ThirdClassCatalog.Get(999));
        Assert.Empty(ThirdClassCatalog.ForParent(99));
        Assert.Equal(27, ThirdClassCatalog.Playable.Count());
    }

    [Fact]
    public void SkillCatalog_CastIdAndHealerBands()
    {
        // CastId maps the buff id atk_phys to the castable skill id buff_atk_phys.
        Assert.Equal("buff_atk_phys", SkillCatalog.CastId("atk_phys"));
        // For heal with arguments 0 and 3 there are 14 rows, the first learned at 40 with rank 3.
        // For ultimate_heal with 5 and 1, the first row is learned at 58 with rank 1 and the last
        // has rank 9.
        var heal = SkillCatalog.HealerBands("heal", 0, 3).ToArray();
        Assert.Equal(14, heal.Length);
        Assert.Equal((40, 3), (heal[0].LearnLevel, heal[0].SkillLevel));
        var late = SkillCatalog.HealerBands("ultimate_heal", 5, 1).ToArray();
        Assert.Equal((58, 1), (late[0].LearnLevel, late[0].SkillLevel));
        Assert.Equal(9, late[^1].SkillLevel);
        // Unknown and null ids return null instead of throwing.
        Assert.Null(SkillCatalog.Get("no_such_skill"));
        Assert.Null(SkillCatalog.Get(null));
    }

    [Fact]
    public void Disciplines_PairsByArchetypeAndRogueByRace()
    {
        // Rogue pairs depend on race: Elf gets Phantom and Trapper, Demon gets Venomweaver and
        // Hunter. Human Nuker has one discipline, so its second is null, and Human Ranger has no
        // pair and throws ArgumentOutOfRangeException.
        Assert.Equal((Discipline.Phantom, (Discipline?)Discipline.Trapper), Disciplines.Of(Race.Elf, Archetype.Rogue));
        Assert.Equal((Discipline.Venomweaver, (Discipline?)Discipline.Hunter), Disciplines.Of(Race.Demon, Archetype.Rogue));
        Assert.Equal((Discipline.Magus, (Discipline?)null), Disciplines.Of(Race.Human, Archetype.Nuker));
        Assert.Throws<ArgumentOutOfRangeException>(() => Disciplines.Of(Race.Human, Archetype.Ranger));
    }

    [Fact]
    public void SkillFxRules_DeliveryAndHostility()
    {
        // Delivery picks the visual per skill: strike slashes, shot fires an arrow, magic_bolt a
        // projectile and holy_ray a beam. heal lands at once, and the mastery skill shows none.
        Assert.Equal(SkillFx.Slash, SkillFxRules.Delivery(SkillCatalog.Get("strike")));
        Assert.Equal(SkillFx.Arrow, SkillFxRules.Delivery(SkillCatalog.Get("shot")));
        Assert.Equal(SkillFx.Projectile, SkillFxRules.Delivery(SkillCatalog.Get("magic_bolt")));
        Assert.Equal(SkillFx.Beam, SkillFxRules.Delivery(SkillCatalog.Get("holy_ray")));
        Assert.Equal(SkillFx.Immediate, SkillFxRules.Delivery(SkillCatalog.Get("heal")));
        Assert.Equal(SkillFx.None, SkillFxRules.Delivery(SkillCatalog.Get("fighter_spirit_mastery")));
        // provoke counts as hostile, while the buff reached through CastId does not.
        Assert.True(SkillFxRules.IsHostile(SkillCatalog.Get("provoke")));
        Assert.False(SkillFxRules.IsHostile(SkillCatalog.Get(SkillCatalog.CastId("atk_phys"))));
    }
}
