/*
 * Builds once an id-keyed table of third-tier classes from every playable second-tier class and
 * its disciplines; lookups, id-ordered listings, per-parent listings and the remap of older ids
 * all read that one dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared;

/// <summary>TYPE 3 — one per SecondClass, plus a second where the parent has a second discipline.</summary>
public static class ThirdClassCatalog
{
    public const int ChangeLevel = 40;
    public const int SubclassLevel = 75;

    /// <summary>Base row 100 + (parent-1)×2 + slot 1 or 2. Nothing reads these as numbers.</summary>
    private static Dictionary<int, ThirdClassDef> Build()
    {
        var rows = new Dictionary<int, ThirdClassDef>();

        foreach (var parent in ClassCatalog.Playable)
        {
            var (a, b) = Disciplines.Of(parent.Race, parent.Archetype);

            // One class per parent always exists.
            var baseId = 100 + (parent.Id - 1) * 2;
            // Each parent owns two consecutive ids: parent 3 gives base 104, so slot 1 is 105 and
            // slot 2 is 106, and no parent overwrites another's rows.
            rows[baseId + 1] = new ThirdClassDef(baseId + 1, ClassNames.Third(a, parent.Race), parent.Race, parent.Id, a);

            // …and a second slot where the parent has a second discipline.
            if (b is { } bonus)
                rows[baseId + 2] = new ThirdClassDef(baseId + 2, ClassNames.Third(bonus, parent.Race), parent.Race, parent.Id, bonus);
        }
        return rows;
    }

    private static readonly Dictionary<int, ThirdClassDef> All = Build();

    /// <summary>
    /// Null when the id has no row.
    /// </summary>
    public static ThirdClassDef? Get(int id) => All.GetValueOrDefault(id);

    /// <summary>Catalog order (the row id) — never sort by <see cref="ThirdClassDef.Name">Name</see>.</summary>
    public static IEnumerable<ThirdClassDef> Playable => All.Values.OrderBy(c => c.Id);

    /// <summary>Maps an id that is one past a known row back onto that row.
    ///
    /// Returns the value unchanged when it is not positive, already current, or has no row
    /// just below it.</summary>
    public static int Surviving(int thirdClassId)
    {
        if (thirdClassId <= 0 || All.ContainsKey(thirdClassId))
            return thirdClassId;
        var legacy = thirdClassId - 1;
        // If parent 2 has one discipline, 104 has no row but 103 does, so Surviving(104) returns
        // 103.
        return All.ContainsKey(legacy) ? legacy : thirdClassId;
    }

    /// <summary>
    /// Slot 1 comes before slot 2; an unknown parent yields an empty sequence.
    /// </summary>
    public static IEnumerable<ThirdClassDef> ForParent(int secondClassId)
        => All.Values.Where(c => c.ParentSecondClassId == secondClassId).OrderBy(c => c.Id);
}
