/*
 * Builds one dictionary of box definitions, keyed by box item id, the first time the catalog class
 * is used. Build merges the hand-written boxes with boxes generated from tier lists held by
 * ItemCatalog, MentorShop and RewardRunes, and rejects any repeated id. Many boxes list other box
 * ids as entries, so opening one box can yield another box to open, such as a pick-one armor box
 * leading to a set box. Callers read the finished table through Get and AllBoxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared;

/// <summary>One weighted chance inside a box. Chance is 0..1; Min/MaxQty inclusive. ForClass set ⇒ opens only for that class.</summary>
public record BoxEntry(string ItemId, float Chance, int MinQty = 1, int MaxQty = 1, BaseClass? ForClass = null);

/// <summary>A box definition: its id, its entries, how many entries are picked, and whether it is a one-of box.</summary>
public record BoxDef(string Id, BoxEntry[] Entries, int PickCount = 0, bool OneOf = false);

/// <summary>Code-defined box / loot-table definitions, keyed by box item id.</summary>
public static class BoxCatalog
{
    /// <summary>
    /// Runs once, from the static initializer of All; an exception thrown here reaches callers as a
    /// TypeInitializationException on their first use of the class.
    /// </summary>
    private static Dictionary<string, BoxDef> Build()
    {
        // Fixed boxes; some entries are box ids rather than items, e.g. box_newbie_rune_choice
        // picks one of box_war_rune_24h or box_spell_rune_24h, which RuneBoxes defines.
        var defs = new BoxDef[]
        {
            new("box_newbie", new BoxEntry[] { new("potion_minor", 1f, 5, 5), new("potion_greater", 1f, 2, 2), new("scroll_common", 0.5f) }),

            // newbie armor sets: light and robe
            new("box_newbie_armor_light", new BoxEntry[] { new("light_t1_bound", 1f), new("helm_t1_bound", 1f), new("gloves_t1_bound", 1f), new("boots_t1_bound", 1f) }),
            new("box_newbie_armor_robe", new BoxEntry[] { new("robe_t1_bound", 1f), new("helm_t1_bound", 1f), new("gloves_t1_bound", 1f), new("boots_t1_bound", 1f) }),

            // newbie weapon pick: one of six starter weapons
            new("box_newbie_weapons", new BoxEntry[] { new("sword1h_t1_bound", 1f), new("duals_t1_bound", 1f), new("sword2h_t1_bound", 1f), new("bow_t1_bound", 1f), new("staff_t1_bound", 1f), new("wand_t1_bound", 1f) }, PickCount: 1),
            // training kit: starting weapon picked by base class
            new("box_training_weapons", new BoxEntry[] { new("training_sword", 1f, ForClass: BaseClass.Fighter), new("training_wand", 1f, ForClass: BaseClass.Mage) }),
            new("box_training_armor_choice", new BoxEntry[] { new("training_leather_armor", 1f, ForClass: BaseClass.Fighter), new("training_robe", 1f, ForClass: BaseClass.Mage) }),
            // newbie armor choice: one of the two complete sets
            new("box_newbie_armor_choice", new BoxEntry[] { new("box_newbie_armor_light", 1f), new("box_newbie_armor_robe", 1f) }, PickCount: 1),
            // newbie rune choice: one of two 24h rune boxes
            new("box_newbie_rune_choice", new BoxEntry[] { new("box_war_rune_24h", 1f), new("box_spell_rune_24h", 1f) }, PickCount: 1),
            // wayfarer subclass bonus: two 1h runes and favor potions
            new("box_wayfarer_subclass", new BoxEntry[] { new("rune_favor_keep_1h", 1f), new("rune_blessing_boost_1h", 1f), new("potion_favor_restore", 1f, 4, 4) }),
            // daily rune choice: one of two 1h rune boxes
            new("box_daily_rune_choice", new BoxEntry[] { new("box_war_rune_1h", 1f), new("box_spell_rune_1h", 1f) }, PickCount: 1),
            // buff scroll pool: 19 scrolls, ten picks
            new("box_buff_scrolls", new BoxEntry[] { new("scroll_speed_r", 1f), new("scroll_cast_r", 1f), new("scroll_atk_r", 1f), new("scroll_eva_r", 1f), new("scroll_patk_r", 1f), new("scroll_pdef_r", 1f), new("scroll_matk_r", 1f), new("scroll_mdef_r", 1f), new("scroll_acc_r", 1f), new("scroll_hp_m", 1f), new("scroll_mp_m", 1f), new("scroll_hpreg_m", 1f), new("scroll_mpreg_m", 1f), new("scroll_crit_m", 1f), new("scroll_critdmg_m", 1f), new("scroll_mcrit_m", 1f), new("scroll_frenzy_m", 1f), new("scroll_vamp_m", 1f), new("scroll_interrupt_m", 1f) }, PickCount: 10),
            // newbie jewelry: 2 earrings, 2 rings, 1 necklace
            new("box_newbie_jewels", new BoxEntry[] { new("earring_t1_bound", 1f, 2, 2), new("ring_t1_bound", 1f, 2, 2), new("necklace_t1_bound", 1f) }),
            // treasure: guaranteed healing potions plus rarer rolls
            new("box_treasure", new BoxEntry[] { new("potion_healing", 1f, 3, 3), new("scroll_uncommon", 0.5f), new("scroll_rare", 0.1f), new("attrscroll_rare", 0.05f), new("sword1h_t20_rare", 0.01f), new("sword1h_t80", 0.000001f) }),
        };
        // The ordinal comparer makes lookups exact and case-sensitive, so "Box_Newbie" would not
        // find box_newbie.
        var m = new Dictionary<string, BoxDef>(StringComparer.Ordinal);
        // TryAdd returns false on a repeated id, so two sources producing the same id abort the
        // whole build instead of one silently replacing the other. The buff-scroll box is handed
        // to MentorBoxes to be cloned, and First throws if it is ever missing from defs.
        foreach (var def in defs.Concat(TieredAccessoryBoxes()).Concat(RuneBoxes()).Concat(TempGearBoxes()).Concat(CommonBoxes()).Concat(MentorBoxes(defs.First(x => x.Id == "box_buff_scrolls")))) if (!m.TryAdd(def.Id, def)) throw new InvalidOperationException($"Duplicate box id '{def.Id}'.");
        return m;
    }
    // rune boxes: each holds one rune of its series
    private static IEnumerable<BoxDef> RuneBoxes()
    {
        // Each duration gets its own box id, but every box in a series holds the same item id,
        // e.g. box_war_rune_1h and box_war_rune_30d both give rune_war.
        foreach (var id in new[] { "box_war_rune_1h", "box_war_rune_2h", "box_war_rune_24h", "box_war_rune_30d" }) yield return new BoxDef(id, new[] { new BoxEntry("rune_war", 1f) });
        foreach (var id in new[] { "box_spell_rune_1h", "box_spell_rune_2h", "box_spell_rune_24h", "box_spell_rune_30d" }) yield return new BoxDef(id, new[] { new BoxEntry("rune_spell", 1f) });
        foreach (var id in new[] { "box_grand_rune_1h", "box_grand_rune_2h", "box_grand_rune_24h" }) yield return new BoxDef(id, new[] { new BoxEntry("rune_grand", 1f) });
    }
    // temp gear boxes per ItemCatalog.TempGearTiers level: a pick-one weapon box, a pick-one armor box and one set box per armor weight
    private static IEnumerable<BoxDef> TempGearBoxes()
    {
        foreach (var L in ItemCatalog.TempGearTiers)
        {
            // One entry per weapon stem at level L, each passed through ItemCatalog.TempId;
            // PickCount 1 means one weapon is chosen.
            yield return new BoxDef(ItemCatalog.TempWeaponBoxId(L), ItemCatalog.TempWeaponStems.Select(s => new BoxEntry(ItemCatalog.TempId($"{s}_t{L}"), 1f)).ToArray(), PickCount: 1);
            // Entries here are set box ids, not items: choosing a weight leads to the matching set
            // box yielded just below.
            yield return new BoxDef(ItemCatalog.TempArmorBoxId(L), ItemCatalog.TempArmorWeights.Select(w => new BoxEntry(ItemCatalog.TempSetBoxId(w, L), 1f)).ToArray(), PickCount: 1);
            // Each set holds the weight's own piece first, then every shared piece, all suffixed
            // _t{L} before going through TempId.
            foreach (var w in ItemCatalog.TempArmorWeights)
                yield return new BoxDef(ItemCatalog.TempSetBoxId(w, L), new[] { w }.Concat(ItemCatalog.TempArmorShared).Select(s => new BoxEntry(ItemCatalog.TempId($"{s}_t{L}"), 1f)).ToArray());
        }
    }
    // mentor shop boxes per timed tier, plus the bound buff-scroll box and the EXP/SP rune box
    private static IEnumerable<BoxDef> MentorBoxes(BoxDef blessing)
    {
        // All boxes for one timed tier L take their ids from MentorShop helpers, so any id shared
        // with the temp gear or common boxes makes Build throw.
        foreach (var L in MentorShop.TimedTiers)
        {
            // Same two-step armor shape as the temp gear boxes: a pick-one weight box pointing at
            // per-weight set boxes.
            yield return new BoxDef(MentorShop.ArmorBoxId(L), MentorShop.ArmorWeights.Select(w => new BoxEntry(MentorShop.SetBoxId(w, L), 1f)).ToArray(), PickCount: 1);
            foreach (var w in MentorShop.ArmorWeights)
                yield return new BoxDef(MentorShop.SetBoxId(w, L), new[] { w }.Concat(MentorShop.ArmorShared).Select(s => new BoxEntry(MentorShop.TimedId($"{s}_t{L}"), 1f)).ToArray());
            // weapon box: attributed tiers pick a per-kind box, others pick the plain weapon directly
            var attributed = MentorShop.Attributed(L);
            // In attributed tiers, opening the weapon box gives a per-kind box and a second
            // opening chooses the attribute; in other tiers one opening gives the plain timed
            // weapon.
            yield return new BoxDef(MentorShop.WeaponBoxId(L),
                MentorShop.WeaponStems.Select(s => new BoxEntry(attributed ? MentorShop.WeaponKindBoxId(s, L) : MentorShop.TimedId($"{s}_t{L}"), 1f)).ToArray(), PickCount: 1);
            // Kind boxes are yielded only in the same case where the weapon box refers to them, so
            // every id the weapon box names is also defined.
            if (attributed)
                foreach (var s in MentorShop.WeaponStems)
                    yield return new BoxDef(MentorShop.WeaponKindBoxId(s, L), MentorShop.AttrTypesOf(s).Select(a => new BoxEntry(MentorShop.TimedAttrId($"{s}_t{L}", a), 1f)).ToArray(), PickCount: 1);
        }
        // The record with expression makes a shallow copy: the bound box keeps PickCount 10 and
        // shares the very same Entries array instance as box_buff_scrolls.
        yield return blessing with { Id = "box_buff_scrolls_bound" };                         // bound copy of the shared buff-scroll box
        // The single entry's item id comes from the expsp channel's ItemId(50), given with chance
        // 1.
        yield return new BoxDef("box_rune_expsp_50_1d", new[] { new BoxEntry(RewardRunes.ChannelOf("expsp").ItemId(50), 1f) });
    }
    // named common boxes: one one-of box per ladder level and kind
    private static IEnumerable<BoxDef> CommonBoxes()
    {
        // Every common level is crossed with every kind; only the first tuple element of a kind
        // feeds both the id and the contents. These boxes set OneOf and leave PickCount at 0.
        foreach (var L in ItemCatalog.CommonBoxTiers)
            foreach (var kind in ItemCatalog.CommonBoxKinds)
                yield return new BoxDef(ItemCatalog.CommonBoxId(kind.Item1, L), ItemCatalog.CommonBoxContents(kind.Item1, L).Select(id => new BoxEntry(id, 1f)).ToArray(), OneOf: true);
    }
    // tiered accessory boxes: gloves, boots and helm of one tier
    private static IEnumerable<BoxDef> TieredAccessoryBoxes()
    {
        // For L = 40 this yields box_acc_t40 holding gloves_t40, boots_t40 and helm_t40, plain ids
        // not passed through any TempId helper.
        foreach (var L in new[] { 20, 40, 52, 61, 76 })
            yield return new BoxDef($"box_acc_t{L}", new[] { new BoxEntry($"gloves_t{L}", 1f), new BoxEntry($"boots_t{L}", 1f), new BoxEntry($"helm_t{L}", 1f) });
    }
    public static IEnumerable<BoxDef> AllBoxes => All.Values;
    /// <summary>
    /// Returns null both for a null id and for an id not in the catalog, so callers cannot tell the
    /// two cases apart.
    /// </summary>
    public static BoxDef? Get(string? boxItemId) => boxItemId is null ? null : All.GetValueOrDefault(boxItemId);
    /// <summary>
    /// The only static field, so the dictionary is built before AllBoxes or Get can first read it.
    /// </summary>
    private static readonly Dictionary<string, BoxDef> All = Build();
}
