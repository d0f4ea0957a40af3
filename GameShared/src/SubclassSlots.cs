/*
 * Sets how many character seats are free and what each bought seat costs, using a fixed price
 * table. MaxSlots and PriceOf both work from EarnedSlots and the length of BoughtRungs, so adding
 * a rung adds a sellable seat.
 */
namespace Game.Shared;

/// <summary>
/// What a character may hold, by seat. The first seats are free; each seat beyond them is bought at its rung's price.
/// </summary>
public static class SubclassSlots
{
    /// <summary>The number of seats a character has without paying.</summary>
    public const int EarnedSlots = 3;

    public const int MainTicketLevel = 76;

    /// <summary>
    /// The prices of the bought seats, in the order they are sold: gold twice, then platinum twice.
    /// </summary>
    public static readonly Rung[] BoughtRungs =
    {
        new(Gold: 500_000_000, Platinum: 0),   // 500m
        new(Gold: 5_000_000_000, Platinum: 0), // 5b
        new(Gold: 0, Platinum: 100),
        new(Gold: 0, Platinum: 1_000),
    };

    /// <summary>
    /// With three free seats and four rungs this is seven. PriceOf maps slot 4 to rung 0 (500m
    /// gold) and slot 7 to rung 3 (1,000 platinum), while slot 0, negatives and slot 8 or above
    /// give null.
    /// </summary>
    public static int MaxSlots => EarnedSlots + BoughtRungs.Length;

    /// <summary>
    /// What the seat <paramref name="slot"/> costs, or null where it has no price: slots one to three, and any slot
    /// past what is sold.
    /// </summary>
    public static Rung? PriceOf(int slot) =>
        slot <= EarnedSlots || slot > MaxSlots ? null : BoughtRungs[slot - EarnedSlots - 1];

    /// <summary>
    /// A price, one field per currency.
    /// </summary>
    public readonly record struct Rung(long Gold, int Platinum);
}
