/*
 * Small records the other shared files carry: a plane point, stat mods and set bonuses, quest log
 * rows, trap entries, shop costs and rows, an item's equip facts, and a field region with its outline.
 */
using System.Linq;

namespace Game.Shared;

/// <summary>A point on the server plane.</summary>
public readonly record struct Vec2(float X, float Y);

/// <summary>Flat stat changes an armor set grants.</summary>
public readonly record struct StatMods(int Attack = 0, int Defence = 0, int MaxHp = 0, int MaxMp = 0);

/// <summary>The class an armor set grants a flat bonus to, and how much.</summary>
public readonly record struct ClassFlatBonus(BaseClass Class, int Amount);

public record QuestSummary(string QuestId, string Name, int Step);

public record QuestEntry(string QuestId, string Name, QuestStep[] Steps);

/// <summary>One armed rune trap.</summary>
public record TrapDto(string SkillId, float X, float Y, float SecondsLeft);

/// <summary>An amount of one currency item.</summary>
public readonly record struct ShopCost(string CurrencyItemId, int Amount);

/// <summary>A shop row: what it costs and how many items a purchase gives.</summary>
public record ShopRow(ShopCost[] Cost, int Qty = 1);

/// <summary>What an item is and where it is worn.</summary>
public record ItemDef(string Id, string Name, EquipSlot Slot, WeaponType WeaponType = WeaponType.None,
    ArmorSlot ArmorSlot = ArmorSlot.Body, JewelType JewelType = JewelType.Ring, int Tier = 0);

/// <summary>A playable second-tier class.</summary>
public record SecondClassDef(int Id, string Name, Race Race, BaseClass BaseClass, Archetype Archetype);

/// <summary>A field region: its outline on the plane, its bounding box and the city it belongs to.</summary>
public record Region(string Id, string Name, string CityId, Vec2[] Outline)
{
    public float MinX { get; } = Outline.Length == 0 ? 0f : Outline.Min(p => p.X);
    public float MinY { get; } = Outline.Length == 0 ? 0f : Outline.Min(p => p.Y);
    public float MaxX { get; } = Outline.Length == 0 ? -1f : Outline.Max(p => p.X);
    public float MaxY { get; } = Outline.Length == 0 ? -1f : Outline.Max(p => p.Y);

    /// <summary>Whether a point lies inside the outline (even-odd rule).</summary>
    public bool Contains(float x, float y)
    {
        if (x < MinX || x > MaxX || y < MinY || y > MaxY) return false;
        bool inside = false;
        for (int i = 0, j = Outline.Length - 1; i < Outline.Length; j = i++)
        {
            Vec2 a = Outline[i], b = Outline[j];
            if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
                inside = !inside;
        }
        return inside;
    }
}
