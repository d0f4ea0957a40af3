/*
 * Immutable records describing a town layout. TownPlan holds its roads, lots and gates as arrays,
 * so its generated equality compares those arrays by reference rather than by contents.
 */
namespace Game.Shared;

/// <summary>
/// One lot: a yawed rectangle and what it is.
/// </summary>
public readonly record struct TownLot(Vec2 Centre, float W, float H, float AngleDeg, LotKind Kind, string Label)
{
}

/// <summary>
/// A straight strip from endpoint A to endpoint B, Width wide.
/// </summary>
public readonly record struct TownStrip(Vec2 A, Vec2 B, float Width, bool Path)
{
}

public readonly record struct TownGate(Vec2 Centre, float Angle)
{
}

/// <summary>
/// A town's plan: its shape, its centre and plaza, and the roads, lots and gates laid out around them.
/// </summary>
public sealed record TownPlan(
    string TownId, TownShape Shape, Vec2 Centre, float PlazaRadius,
    TownStrip[] Roads, TownLot[] Lots, TownGate[] Gates);
