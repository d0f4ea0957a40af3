/*
 * Pairs known town ids and field region ids with a ground biome and places each site at the town's
 * position or at the average of the field outline's vertices. Towns are added first, then fields,
 * and places with no mapped biome get no site.
 */
using System.Linq;

namespace Game.Shared;

/// <summary>
/// Ground biomes as INTENT, not geometry. One palette owns the tags: safe zones → their
/// district biome, field regions → their terrain biome (or their city's biome). The
/// table of sites is built once and read by server and renderer alike.
/// </summary>
public static class Biomes
{
    // Safe-zone places.
    // town_brackenford = home town (Meadow); frontier towns read as counterpoints:
    //  Stonewatch Moor, Greymarsh Marsh, castle Highland, Frostmere Snow.
    private static readonly System.Collections.Generic.Dictionary<string, GroundBiome> CityBiome = new()
    {
        ["town_brackenford"] = GroundBiome.Meadow,
        ["town_stonewatch"] = GroundBiome.Moor,
        ["outpost_training"] = GroundBiome.Moor,
        ["town_greymarsh"] = GroundBiome.Marsh,
        ["castle_ironreach"] = GroundBiome.Highland,
        ["town_frostmere"] = GroundBiome.Snow,
    };

    // Field regions: the stone barrens read as ash, the iron highlands as lava.
    private static readonly System.Collections.Generic.Dictionary<string, GroundBiome> FieldBiome = new()
    {
        ["field_stone_barrens"] = GroundBiome.Ash,
        ["field_stone_barrens_2"] = GroundBiome.Ash,
        ["field_stone_barrens_3"] = GroundBiome.Ash,
        ["field_stone_barrens_4"] = GroundBiome.Ash,
        ["field_iron_highlands"] = GroundBiome.Lava,
    };

    /// <summary>A point where a biome pools: a town's position or a field's outline centre.</summary>
    public readonly record struct Site(float X, float Y, GroundBiome Biome);

    /// <summary>
    /// Called from the Sites initializer, which sits below both dictionaries; static initializers
    /// run in text order, so moving Sites above them would make these lookups hit null
    /// dictionaries.
    /// </summary>
    private static Site[] BuildSites()
    {
        var sites = new System.Collections.Generic.List<Site>();

        foreach (SafeZone zone in Towns.All)
        {
            if (CityBiome.TryGetValue(zone.Id, out GroundBiome biome))
            {
                sites.Add(new Site(zone.X, zone.Y, biome));
            }
        }

        foreach (Region region in RegionMap.Fields)
        {
            // Outlines with fewer than three points enclose no area, and regions with a negative
            // MaxX or MaxY are skipped as well.
            if (region.Outline.Length < 3 || region.MaxX < 0f || region.MaxY < 0f)
            {
                continue;
            }

            // A field-specific biome wins; otherwise the field falls back to its city's biome, and
            // with neither it gets no site.
            if (!FieldBiome.TryGetValue(region.Id, out GroundBiome biome)
                && !CityBiome.TryGetValue(region.CityId, out biome))
            {
                continue;
            }

            // Plain vertex average: a square with corners (0,0), (10,0), (10,10) and (0,10) gives
            // (5,5).
            sites.Add(new Site(
                region.Outline.Average(p => p.X),
                region.Outline.Average(p => p.Y),
                biome));
        }

        return [.. sites];
    }

    /// <summary>The whole biome table — server and renderer read this one array.</summary>
    public static readonly Site[] Sites = BuildSites();
}
