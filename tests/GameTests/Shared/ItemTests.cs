/*
 * Tests the box catalog and the mentor shop that sells boxes and bound item copies. Box ids built
 * by the MentorShop and ItemCatalog helpers are resolved through BoxCatalog.Get, so these tests
 * check that the id builders agree with the box table, that nested box entries point at real
 * boxes, and that shop rows keep their order and costs. The last tests cover copy-id naming, timed
 * durations, attribute rules and the permanent price by equipment slot.
 */
using Game.Shared;
using Xunit;

namespace Game.Tests.Shared;

public class ItemTests
{
    [Fact]
    public void BoxTable_BuildsAndEveryNamedBoxIsABox()
    {
        var boxes = BoxCatalog.AllBoxes.ToArray();
        Assert.NotEmpty(boxes);
        // Any box entry or shop row whose id starts with box_ must resolve, so a nested box that
        // points at a missing box fails here.
        foreach (var entry in boxes.SelectMany(b => b.Entries).Where(e => e.ItemId.StartsWith("box_")))
            Assert.NotNull(BoxCatalog.Get(entry.ItemId));
        foreach (var (id, _) in MentorShop.Rows().Where(r => r.Id.StartsWith("box_")))
            Assert.NotNull(BoxCatalog.Get(id));
        Assert.Null(BoxCatalog.Get(null));
        // Get returns null for null and for an id whose prefix is capitalised.
        Assert.Null(BoxCatalog.Get("Box_Newbie"));
    }

    [Fact]
    public void Boxes_PickOneArmorLeadsToSetsAndClassBoundEntries()
    {
        var armor = BoxCatalog.Get(MentorShop.ArmorBoxId(40));
        // PickCount 1 means the t40 armor box offers one of three kind boxes: heavy, light and
        // robe. Each kind box then holds a full set, and the heavy set includes the shield.
        Assert.Equal(1, armor.PickCount);
        Assert.Equal(new[] { "box_mentor_heavy_t40", "box_mentor_light_t40", "box_mentor_robe_t40" }, armor.Entries.Select(e => e.ItemId));
        var heavy = BoxCatalog.Get("box_mentor_heavy_t40");
        Assert.Equal(new[] { "heavy_t40_mtemp", "helm_t40_mtemp", "gloves_t40_mtemp", "boots_t40_mtemp", "shield_t40_mtemp" }, heavy.Entries.Select(e => e.ItemId));

        // Attributed tiers pick a kind box first; tier 20 gives the plain timed weapon.
        Assert.Equal("box_mentor_bow_t40", BoxCatalog.Get(MentorShop.WeaponBoxId(40)).Entries[5].ItemId);
        // Index 5 is the bow slot of each weapon box. At tier 40 it holds a kind box, but at tier
        // 20 it holds the timed bow itself, and Attributed(20) is false further down.
        Assert.Equal("bow_t20_mtemp", BoxCatalog.Get(MentorShop.WeaponBoxId(20)).Entries[5].ItemId);
        // The staff kind box lists its attribute variants in the order a4, a1, a2.
        Assert.Equal(new[] { "staff_t76_mtemp_a4", "staff_t76_mtemp_a1", "staff_t76_mtemp_a2" },
            BoxCatalog.Get("box_mentor_staff_t76").Entries.Select(e => e.ItemId));

        var training = BoxCatalog.Get("box_training_weapons");
        // Training box entries can be tied to one base class, and the wand is tied to Mage.
        Assert.Equal(BaseClass.Mage, training.Entries.Single(e => e.ItemId == "training_wand").ForClass);
        Assert.Equal("rune_expsp_50", BoxCatalog.Get(MentorShop.ExpSpRuneBox).Entries.Single().ItemId);
        // Assert.Same checks reference identity, so the bound blessing box shares the very same
        // entries collection as box_buff_scrolls.
        Assert.Same(BoxCatalog.Get("box_buff_scrolls").Entries, BoxCatalog.Get(MentorShop.BlessingBoxBound).Entries);
        // Common jewel boxes are marked OneOf, and temp weapon box 52 opens with the temp
        // one-handed sword.
        Assert.True(BoxCatalog.Get(ItemCatalog.CommonBoxId("jewel", 20)).OneOf);
        Assert.Equal(ItemCatalog.TempId("sword1h_t52"), BoxCatalog.Get(ItemCatalog.TempWeaponBoxId(52)).Entries[0].ItemId);
    }

    [Fact]
    public void MentorShop_RowsInShelfOrderWithTheirCosts()
    {
        var rows = MentorShop.Rows().ToArray();
        // Rows come in shelf order: the grand rune box, ExpSpRuneBox, the bound blessing box, then
        // the tier-20 armor box.
        Assert.Equal(new[] { "box_grand_rune_24h", MentorShop.ExpSpRuneBox, MentorShop.BlessingBoxBound, "box_mentor_armor_t20" },
            rows.Take(4).Select(r => r.Id));
        var t76 = rows.Single(r => r.Id == "box_mentor_weapon_t76").Row;
        // The t76 weapon box costs 200 cert_bond alone. At t80 both kinds add cert_graduation:
        // armor takes 600 bond and 2 graduation, weapon takes 400 and 1.
        Assert.Equal(new[] { new ShopCost("cert_bond", 200) }, t76.Cost);
        var t80 = rows.Single(r => r.Id == "box_mentor_armor_t80").Row;
        Assert.Equal(new[] { new ShopCost("cert_bond", 600), new ShopCost("cert_graduation", 2) }, t80.Cost);
        Assert.Equal(new[] { new ShopCost("cert_bond", 400), new ShopCost("cert_graduation", 1) }, rows.Single(r => r.Id == "box_mentor_weapon_t80").Row.Cost);
        var potions = rows.Single(r => r.Id == "potion_healing_bound").Row;
        // A healing potion row sells 500 potions for one unit of its single cost.
        Assert.Equal((500, 1), (potions.Qty, potions.Cost.Single().Amount));

        var permanent = rows.Where(r => MentorShop.IsCopy(r.Id)).ToArray();
        // IsCopy picks out 18 permanent copies, from the one-handed sword to the ring, and the
        // staff copy costs 3000.
        Assert.Equal(18, permanent.Length);
        Assert.Equal("sword1h_t76_mbound", permanent[0].Id);
        Assert.Equal("ring_t76_mbound", permanent[^1].Id);
        Assert.Equal(3000, permanent.Single(r => r.Id == "staff_t76_mbound").Row.Cost.Single().Amount);
    }

    [Fact]
    public void CopyIdsAndAttributes()
    {
        Assert.True(MentorShop.IsCopy(MentorShop.TimedAttrId("x", AttributeType.Earth)));
        // Timed attribute ids append _mtemp_a and the attribute's digit, so Earth gives a3.
        Assert.Equal("x_mtemp_a3", MentorShop.TimedAttrId("x", AttributeType.Earth));
        Assert.True(MentorShop.IsCopy("bow_t80_mbound"));
        // A trailing _x after _mbound stops the match, and a plain TempId does not count as a
        // copy.
        Assert.False(MentorShop.IsCopy("bow_t80_mbound_x"));
        Assert.False(MentorShop.IsCopy(ItemCatalog.TempId("bow_t80")));
        Assert.Equal("box_mentor_sword2h_t40", MentorShop.WeaponKindBoxId("sword2h", 40));
        // Tier 76 timed items last 7 days and tier 40 ones last 30. Tier 20 is not attributed
        // while tier 40 is, and helm has no attribute types, so AttrTypesOf throws
        // ArgumentException.
        Assert.Equal((7, 30), (MentorShop.TimedDays(76), MentorShop.TimedDays(40)));
        Assert.False(MentorShop.Attributed(20));
        Assert.True(MentorShop.Attributed(40));
        Assert.Throws<ArgumentException>(() => MentorShop.AttrTypesOf("helm"));
    }

    [Fact]
    public void PermanentPrice_BySlot()
    {
        int Price(string id) => MentorShop.PermanentPrice(ItemCatalog.Get(id));
        // Prices go by slot: two-handed sword 3000, wand 2700, robe 1800, necklace 1500, helm and
        // shield 1000, boots 600, earring 500, ring 250. Both _mbound ids and base ids resolve
        // through ItemCatalog.Get.
        Assert.Equal(3000, Price("sword2h_t76_mbound"));
        Assert.Equal(2700, Price("wand_t76_mbound"));
        Assert.Equal(1000, Price("helm_t76"));
        Assert.Equal(1800, Price("robe_t76"));
        Assert.Equal(600, Price("boots_t76"));
        Assert.Equal(1000, Price("shield_t76"));
        Assert.Equal(500, Price("earring_t76"));
        Assert.Equal(1500, Price("necklace_t76"));
        Assert.Equal(250, Price("ring_t76"));
        // A slot value outside the defined ones gets price 0 instead of an exception, and
        // sword1h_t77 is not in the catalog.
        Assert.Equal(0, MentorShop.PermanentPrice(new ItemDef("x", "x", (EquipSlot)9)));
        Assert.Null(ItemCatalog.Get("sword1h_t77"));
    }
}
