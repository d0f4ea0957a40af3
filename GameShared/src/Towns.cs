/*
 * The world's places on the 48000 by 48000 server plane: the safe zones of the towns, the castle and
 * the training outpost, and the field regions around them, each field belonging to a city. Order
 * matters to readers: overlapping towns paint one after another, and a field's place in the list
 * seeds its hash.
 */
namespace Game.Shared;

public static class Towns
{
    /// <summary>Every safe zone, home town first.</summary>
    public static readonly SafeZone[] All =
    {
        new("town_brackenford", "Brackenford", 24000f, 24000f, 3000f),
        new("town_stonewatch", "Stonewatch", 34000f, 31000f, 2400f),
        new("outpost_training", "Training Outpost", 19500f, 27500f, 1600f, RegenBoost: false),
        new("town_greymarsh", "Greymarsh", 13000f, 15000f, 2400f),
        new("castle_ironreach", "Ironreach", 37000f, 12000f, 2800f, GatedByCityId: "town_stonewatch"),
        new("town_frostmere", "Frostmere", 11000f, 39000f, 2400f, DungeonEntrance: true),
    };
}

public static class RegionMap
{
    private static Vec2[] Box(float x0, float y0, float x1, float y1) =>
        new Vec2[] { new(x0, y0), new(x1, y0), new(x1, y1), new(x0, y1) };

    /// <summary>The field regions; a field without a biome of its own takes its city's.</summary>
    public static readonly Region[] Fields =
    {
        new("field_bracken_meadows", "Bracken Meadows", "town_brackenford", Box(27500f, 19000f, 31500f, 27000f)),
        new("field_training_grounds", "Training Grounds", "outpost_training", Box(16000f, 25000f, 19000f, 31000f)),
        new("field_stone_barrens", "Stone Barrens", "town_stonewatch", Box(38000f, 29000f, 42000f, 33000f)),
        new("field_stone_barrens_2", "Stone Barrens", "town_stonewatch", Box(38000f, 34000f, 42000f, 38000f)),
        new("field_stone_barrens_3", "Stone Barrens", "town_stonewatch",
            new Vec2[] { new(30000f, 35000f), new(35000f, 35000f), new(33000f, 40000f) }),
        new("field_stone_barrens_4", "Stone Barrens", "town_stonewatch", Box(43000f, 29000f, 47000f, 36000f)),
        new("field_greymarsh_fens", "Greymarsh Fens", "town_greymarsh",
            new Vec2[] { new(8000f, 9000f), new(16000f, 8000f), new(18000f, 12000f), new(12000f, 11000f), new(7000f, 13000f) }),
        new("field_iron_highlands", "Iron Highlands", "castle_ironreach", Box(40000f, 6000f, 46000f, 14000f)),
        new("field_frost_wastes", "Frost Wastes", "town_frostmere", Box(4000f, 41000f, 18000f, 46000f)),
    };
}
