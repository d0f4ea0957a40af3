/*
 * Lists the Mentor Steward's stock as ids paired with certificate costs. Rows yields it in shelf
 * order: three fixed boxes, an armor box and a weapon box for each timed tier, bound consumable
 * bundles priced in Graduation, and finally a Permanent-tier copy of each gear stem found in
 * ItemCatalog, priced by its def's slot through PermanentPrice. Copy ids are built by appending
 * suffixes to a stem id, and IsCopy recognises those suffixes. Every cost is a ShopCost array in
 * "cert_bond" or "cert_graduation".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared;

/// <summary>
/// The Mentor's bargain. The Mentor Steward refuses gold and Gems: the toll is
/// Certificates of Bond and of Graduation.
///
/// Timed grants last 30 days below the Permanent tier and 7 days from it up. The
/// Permanent shelf sells the Permanent tier's copy of every gear stem, priced by
/// equip slot in Graduation certificates.</summary>
public static class MentorShop
{
    public const string StewardId = "mentor_steward";
    /// <summary>
    /// 604800 is 7 × 24 × 3600 seconds.
    /// </summary>
    public const int BoxLifetimeSeconds = 604800; // a week

    // The fixed boxes: a 50% ExpSp rune and the bound blessing scrolls.
    public const string ExpSpRuneBox = "box_rune_expsp_50_1d";
    public const int ExpSpRunePercent = 50;
    public const string BlessingBoxBound = "box_buff_scrolls_bound";
    public const int GrandRunePrice = 50;
    public const int ExpSpRunePrice = 50;
    /// <summary>
    /// These fixed box prices are counted in Bond certificates, since Rows charges each of them
    /// through Bond.
    /// </summary>
    public const int BlessingBoxPrice = 10;

    /// <summary>The tier of the Permanent shelf's copies. Timed grants below it last
    /// 30 days, from it up 7.</summary>
    public const int PermanentTier = 76;
    /// <summary>
    /// Tiers 76 and 80 give 7 days and tiers 20 and 40 give 30; the tier equal to PermanentTier
    /// already counts on the 7-day side.
    /// </summary>
    public static int TimedDays(int tier) => tier >= PermanentTier ? 7 : 30;

    /// <summary>Item id of a Mentor's timed copy, marked `_mtemp`.</summary>
    public static string TimedId(string mythicId) => mythicId + "_mtemp";
    /// <summary>A timed copy's attribute line id.</summary>
    public static string TimedAttrId(string mythicId, AttributeType type) => $"{mythicId}_mtemp_a{(int)type}";
    /// <summary>Item id of a Mentor's permanent copy, marked `_mbound`.</summary>
    public static string PermanentId(string mythicId) => mythicId + "_mbound";
    /// <summary>
    /// The timed marker is matched with Contains so that attribute line ids from TimedAttrId, such
    /// as "x_mtemp_a3", also count as copies, while the permanent marker must end the id.
    /// </summary>
    public static bool IsCopy(string id) => id.Contains("_mtemp") || id.EndsWith("_mbound");

    /// <summary>Stock ids.</summary>
    public static string ArmorBoxId(int tier) => $"box_mentor_armor_t{tier}";
    /// <summary>
    /// SetBoxId("heavy", 40) gives "box_mentor_heavy_t40".
    /// </summary>
    public static string SetBoxId(string weight, int tier) => $"box_mentor_{weight}_t{tier}";
    public static string WeaponBoxId(int tier) => $"box_mentor_weapon_t{tier}";
    /// <summary>A box of a NAMED weapon kind (`sword2h`, `bow`).</summary>
    public static string WeaponKindBoxId(string stem, int tier) => $"box_mentor_{stem}_t{tier}";

    /// <summary>The attribute types of a weapon stem's pool. Wands and staves draw on the
    /// magic blunt pool.</summary>
    public static AttributeType[] AttrTypesOf(string stem)
    {
        // Each weapon stem maps to exactly one pool, and any other stem, including armor and jewel
        // stems, throws ArgumentException.
        AttributeSystem.AttrRange[] pool = stem switch
        {
            "wand" or "staff" => AttributeSystem.WeaponPool(WeaponType.Blunt, true),
            "sword1h" or "sword2h" => AttributeSystem.WeaponPool(WeaponType.Sword, false),
            "blunt1h" or "blunt2h" => AttributeSystem.WeaponPool(WeaponType.Blunt, false),
            "duals" => AttributeSystem.WeaponPool(WeaponType.Dual, false),
            "bow" => AttributeSystem.WeaponPool(WeaponType.Bow, false),
            _ => throw new ArgumentException($"Mentor shop: no attribute pool for '{stem}'."),
        };
        // Only each range's Type is kept, in pool order, and Select keeps any repeated types.
        return pool.Select(line => line.Type).ToArray();
    }

    /// <summary>Whether a tier's gear carries attributes at all.</summary>
    public static bool Attributed(int tier) => AttributeSystem.TierOf(tier) != AttrTier.None;

    /// <summary>Gear stems of the Permanent shelf, in shelf order.</summary>
    public static readonly string[] WeaponStems = { "sword1h", "sword2h", "blunt1h", "blunt2h", "duals", "bow", "wand", "staff" };
    /// <summary>
    /// Rows concatenates WeaponStems, ArmorWeights, ArmorShared and JewelStems in that order to
    /// build the Permanent shelf.
    /// </summary>
    public static readonly string[] ArmorWeights = { "heavy", "light", "robe" };
    public static readonly string[] ArmorShared = { "helm", "gloves", "boots", "shield" };
    public static readonly string[] JewelStems = { "necklace", "earring", "ring" };

    /// <summary>The tiers whose armor and weapon boxes are stocked, in shelf order.</summary>
    public static readonly int[] TimedTiers = { 20, 40, 76, 80 };

    /// <summary>Consumables that come in a bound form.</summary>
    public static readonly string[] NewBoundConsumables = { "potion_healing", "potion_mana", "potion_greater", "potion_mana_greater" };

    /// <summary>Bound consumables sold for one Graduation certificate, with the quantity
    /// each purchase gives.</summary>
    public static readonly (string ItemId, int Qty)[] GraduationBundles =
    {
        ("potion_healing", 500), ("potion_mana", 250), ("potion_greater", 100), ("potion_mana_greater", 50),
        ("potion_instant", 10), ("potion_dash_m", 5), ("scroll_return_ultimate", 2), ("scroll_resurrect_ultimate", 1),
    };

    /// <summary>The toll: Bond certificates for a tier's armor and weapon boxes.</summary>
    static (int Armor, int Weapon) BondPair(int tier) => tier switch
    {
        20 => (60, 40),
        40 => (150, 100),
        _ => (300, 200),
    };

    /// <summary>T80's boxes: Bond certificates plus Graduation certificates.</summary>
    static (int Bonds, int Graduations) T80Armor => (600, 2);
    /// <summary>
    /// At T80 the armor box costs 600 Bond plus 2 Graduation and the weapon box 400 Bond plus 1
    /// Graduation.
    /// </summary>
    static (int Bonds, int Graduations) T80Weapon => (400, 1);

    /// <summary>The one-off price of a grant's Permanent copy, by equip slot.</summary>
    public static int PermanentPrice(ItemDef def) => def.Slot switch
    {
        EquipSlot.Weapon => WeaponTypes.IsTwoHanded(def.WeaponType) ? 3000 : 2700,
        EquipSlot.Armor => def.ArmorSlot switch { ArmorSlot.Head => 1000, ArmorSlot.Body => 1800, _ => 600 },
        EquipSlot.Shield => 1000,
        EquipSlot.Jewel => def.JewelType switch { JewelType.Earring => 500, JewelType.Necklace => 1500, _ => 250 },
        _ => 0,
    };

    /// <summary>Costs in Bond and in Graduation certificates.</summary>
    static ShopCost[] Bond(int n) => new[] { new ShopCost("cert_bond", n) };
    /// <summary>
    /// Each helper returns a one-element cost array, which lets Rows spread two of them into a
    /// single mixed-currency row.
    /// </summary>
    static ShopCost[] Grad(int n) => new[] { new ShopCost("cert_graduation", n) };

    /// <summary>Every stocked row keyed by its stock id, in shelf order.</summary>
    public static IEnumerable<(string Id, ShopRow Row)> Rows()
    {
        // The fixed boxes: the Grand rune, the ExpSp 50 rune and the Blessing box.
        yield return ("box_grand_rune_24h", new ShopRow(Bond(GrandRunePrice)));
        yield return (ExpSpRuneBox, new ShopRow(Bond(ExpSpRunePrice)));
        yield return (BlessingBoxBound, new ShopRow(Bond(BlessingBoxPrice)));
        // Each tier yields its armor box first and then its weapon box.
        foreach (var tier in TimedTiers)
        {
            if (tier == 80)
            {
                yield return (ArmorBoxId(tier), new ShopRow([.. Bond(T80Armor.Bonds), .. Grad(T80Armor.Graduations)]));
                yield return (WeaponBoxId(tier), new ShopRow([.. Bond(T80Weapon.Bonds), .. Grad(T80Weapon.Graduations)]));
            }
            else
            {
                // Tier 76 reaches BondPair's default arm, so its armor box costs 300 Bond and its
                // weapon box 200.
                var (armor, weapon) = BondPair(tier);
                yield return (ArmorBoxId(tier), new ShopRow(Bond(armor)));
                yield return (WeaponBoxId(tier), new ShopRow(Bond(weapon)));
            }
        }
        // Bound consumables, one Graduation certificate per bundle.
        foreach (var (baseId, qty) in GraduationBundles)
            yield return (ItemCatalog.BoundId(baseId), new ShopRow(Grad(1), qty));
        // The Permanent shelf: every stem's Permanent-tier copy that exists, at its slot's price.
        foreach (var stem in WeaponStems.Concat(ArmorWeights).Concat(ArmorShared).Concat(JewelStems))
        {
            // For the stem "bow" this gives "bow_t76_mbound".
            var copyId = PermanentId($"{stem}_t{PermanentTier}");
            // Stems with no matching item in ItemCatalog are skipped, so the shelf lists only
            // copies that exist. The price is that many Graduation certificates; a two-handed
            // weapon, for example, costs 3000.
            if (ItemCatalog.Get(copyId) is { } def)
                yield return (copyId, new ShopRow(Grad(PermanentPrice(def))));
        }
    }
}
