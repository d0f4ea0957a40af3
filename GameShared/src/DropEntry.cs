/*
 * Describes one loot-drop entry and checks whether it applies at a given level.
 */
namespace Game.Shared;

/// <param name="Chance">Roll chance (0.0–1.0).</param>
/// <param name="GroupId">Entries in the same non-zero group: only one may drop (in document order); chance and level filtering still apply.</param>
public record DropEntry(
    string ItemId,
    float Chance,
    int MinQty = 1,
    int MaxQty = 1,
    int MinLevel = 0,
    int MaxLevel = 0,
    int GroupId = 0)
{
    /// <summary>
    /// A bound of zero means that side is open, so MinLevel 0 with MaxLevel 20 applies at every
    /// level up to 20.
    /// </summary>
    public bool AppliesAtLevel(int level) =>
        (MinLevel == 0 || level >= MinLevel) && (MaxLevel == 0 || level <= MaxLevel);
}
