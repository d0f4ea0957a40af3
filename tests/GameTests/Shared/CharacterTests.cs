/*
 * Checks pure character rules: how player appearance values are clamped, how an NPC's gender and
 * look come from its name, and how NPC rank, archetype and level follow from role and id. It also
 * covers subclass slot prices and boss enrage timers. Each test builds its inputs inline and
 * compares whole tuples, so one assertion covers every field a method returns.
 */
using Game.Shared;
using Xunit;

namespace Game.Tests.Shared;

public class CharacterTests
{
    [Fact]
    public void Clamp_PinsEachIndexAndTurnsOtherGendersMale()
    {
        // A gender outside the enum falls to Male. The traces show the first and third indices
        // pinned to 0..4 and the second to 0..7, so 9 becomes 4, -2 becomes 0 and 99 becomes 4; in
        // the next call 8 becomes 7 and -3 becomes 0.
        Assert.Equal((Gender.Male, (byte)4, (byte)0, (byte)4), Appearance.Clamp((Gender)7, 9, -2, 99));
        Assert.Equal((Gender.Female, (byte)1, (byte)7, (byte)0), Appearance.Clamp(Gender.Female, 1, 8, -3));
    }

    [Fact]
    public void NpcGenderAndLook_FollowTheNameOnly()
    {
        // Gender is read from the name alone, and a null name yields Male instead of throwing.
        Assert.Equal(Gender.Female, Appearance.NpcGender("maeve"));
        Assert.Equal(Gender.Male, Appearance.NpcGender(null));
        // Two calls with the same name must agree, so the look depends only on the name.
        Assert.Equal(Appearance.NpcLook("Orla"), Appearance.NpcLook("Orla"));
        // An empty or null name keeps the FNV offset basis: 2166136261 % 5, / 7 % 8, / 61 % 5.
        Assert.Equal(((byte)1, (byte)5, (byte)0), Appearance.NpcLook(null));
        Assert.Equal(Appearance.NpcLook(""), Appearance.NpcLook(null));
    }

    [Fact]
    public void NpcRanks_RankBandArchetypeAndLevel()
    {
        // An Anvil-role NPC ranks as Object at level 1.
        var anvil = new NpcDef("anvil_1", "Anvil", 0, 0, NpcRole.Anvil);
        Assert.Equal(NpcRank.Object, NpcRanks.RankOf(anvil));
        Assert.Equal(1, NpcRanks.LevelOf(anvil));

        // The three quest givers differ only by id. recipe_x gives Master and Mage, hunter_x gives
        // Knight and Fighter, and the other id gives Archmage, Fighter and level 90.
        var recipe = new NpcDef("recipe_x", "R", 0, 0, NpcRole.QuestGiver);
        var hunter = recipe with { Id = "hunter_x" };
        var other = recipe with { Id = "elder" };
        Assert.Equal((NpcRank.Master, BaseClass.Mage), (NpcRanks.RankOf(recipe), NpcRanks.ArchetypeOf(recipe)));
        Assert.Equal((NpcRank.Knight, BaseClass.Fighter), (NpcRanks.RankOf(hunter), NpcRanks.ArchetypeOf(hunter)));
        Assert.Equal((NpcRank.Archmage, BaseClass.Fighter), (NpcRanks.RankOf(other), NpcRanks.ArchetypeOf(other)));
        Assert.Equal(90, NpcRanks.LevelOf(other));

        var merchant = new NpcDef("steward", "S", 0, 0, NpcRole.Merchant);
        Assert.Equal(NpcRank.Commoner, NpcRanks.RankOf(merchant));
        // Without an explicit Level a merchant lands in 10..15, and an explicit Level of 7
        // replaces that band.
        Assert.InRange(NpcRanks.LevelOf(merchant), 10, 15);
        Assert.Equal(7, NpcRanks.LevelOf(merchant with { Level = 7 }));
        // Buffer-role NPCs take the Mage archetype.
        Assert.Equal(BaseClass.Mage, NpcRanks.ArchetypeOf(new NpcDef("b", "B", 0, 0, NpcRole.Buffer)));
    }

    [Fact]
    public void SubclassSlots_PricesOnlyTheSoldSeats()
    {
        // Seat 4 is priced in Gold and seat 7 in Platinum, while seats 0, 3 and 8 have no price
        // and return null.
        Assert.Null(SubclassSlots.PriceOf(3));
        Assert.Null(SubclassSlots.PriceOf(0));
        Assert.Null(SubclassSlots.PriceOf(8));
        Assert.Equal(500_000_000, SubclassSlots.PriceOf(4)!.Value.Gold);
        Assert.Equal(1_000, SubclassSlots.PriceOf(7)!.Value.Platinum);
    }

    [Fact]
    public void BossProfile_EnrageDefaultsByKindAndAuthoredWins()
    {
        // With no authored values, a trigger boss enrages at 1200 then 1800 and a World boss at
        // 7200 then 10800. Authored EnrageSeconds and EnrageSeconds2 replace both defaults.
        var trigger = new BossProfile([], []);
        Assert.Equal((1200, 1800), (trigger.Enrage1, trigger.Enrage2));
        Assert.Equal((7200, 10800), ((trigger with { World = true }).Enrage1, (trigger with { World = true }).Enrage2));
        Assert.Equal((60, 90), ((trigger with { EnrageSeconds = 60, EnrageSeconds2 = 90 }).Enrage1, (trigger with { EnrageSeconds = 60, EnrageSeconds2 = 90 }).Enrage2));
    }
}
