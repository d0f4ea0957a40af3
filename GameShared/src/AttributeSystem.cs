/*
 * Weapon attributes: which attribute types each weapon kind may roll, in pool order, and how strong
 * a gear tier's attributes run.
 */
namespace Game.Shared;

public static class AttributeSystem
{
    /// <summary>One attribute a weapon may carry, with the values it rolls between.</summary>
    public readonly record struct AttrRange(AttributeType Type, int Min, int Max);

    private static readonly AttrRange[] Blade = { new(AttributeType.Fire, 5, 25), new(AttributeType.Wind, 5, 25), new(AttributeType.Dark, 5, 25) };
    private static readonly AttrRange[] Blunt = { new(AttributeType.Earth, 5, 25), new(AttributeType.Fire, 5, 25), new(AttributeType.Water, 5, 25) };
    private static readonly AttrRange[] MagicBlunt = { new(AttributeType.Holy, 5, 25), new(AttributeType.Water, 5, 25), new(AttributeType.Wind, 5, 25) };
    private static readonly AttrRange[] Dual = { new(AttributeType.Wind, 5, 25), new(AttributeType.Dark, 5, 25) };
    private static readonly AttrRange[] Bow = { new(AttributeType.Wind, 5, 25), new(AttributeType.Earth, 5, 25), new(AttributeType.Fire, 5, 25) };

    /// <summary>The attribute pool of a weapon kind; magic blunts (wands, staves) have their own.</summary>
    public static AttrRange[] WeaponPool(WeaponType type, bool magic) => type switch
    {
        WeaponType.Blunt1H or WeaponType.Blunt2H => magic ? MagicBlunt : Blunt,
        WeaponType.Dual => Dual,
        WeaponType.Bow => Bow,
        _ => Blade,
    };

    /// <summary>No attributes below tier 40; low to 75, mid at 76, high from 80.</summary>
    public static AttrTier TierOf(int tier) => tier switch
    {
        < 40 => AttrTier.None,
        < 76 => AttrTier.Low,
        < 80 => AttrTier.Mid,
        _ => AttrTier.High,
    };
}
