/*
 * What stands in the world beside the towns: the NPCs placed in them, the monster spawn zones out
 * in the fields, and the roads from the home town to every other place. Roads are polylines on the
 * server plane.
 */
using System;
using System.Linq;

namespace Game.Shared;

/// <summary>A circle monsters spawn in.</summary>
public readonly record struct SpawnZone(float X, float Y, float Radius);

/// <summary>A road: a polyline of points on the server plane.</summary>
public sealed record RoadPath(string Id, Vec2[] Points)
{
    /// <summary>The distance from a point to the nearest point of the road.</summary>
    public float DistanceTo(float x, float y)
    {
        float best = float.MaxValue;
        for (int i = 0; i < Points.Length; i++)
        {
            Vec2 a = Points[i], b = Points[Math.Min(i + 1, Points.Length - 1)];
            float dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
            float t = len > 0f ? Math.Clamp(((x - a.X) * dx + (y - a.Y) * dy) / len, 0f, 1f) : 0f;
            float px = a.X + t * dx - x, py = a.Y + t * dy - y;
            best = Math.Min(best, MathF.Sqrt(px * px + py * py));
        }
        return best;
    }
}

public static class WorldMap
{
    /// <summary>The NPCs, each standing in a town.</summary>
    public static readonly NpcDef[] Npcs =
    {
        new(MentorShop.StewardId, "Maeve", 24300f, 23700f, NpcRole.Merchant),
        new("anvil_brackenford", "Anvil", 23500f, 24600f, NpcRole.Anvil),
        new("smith_brackenford", "Torvald", 23300f, 24700f, NpcRole.CraftMaster),
        new("hunter_brackenford", "Bryn", 24700f, 24500f, NpcRole.QuestGiver),
        new("recipe_brackenford", "Orla", 24200f, 25100f, NpcRole.QuestGiver),
        new("gatekeeper_brackenford", "Aldric", 23800f, 23300f, NpcRole.Teleporter),
        new("gatekeeper_stonewatch", "Gorim", 34200f, 30700f, NpcRole.Teleporter),
        new("trainer_training", "Hald", 19600f, 27300f, NpcRole.ClassChange),
        new("priest_greymarsh", "Sela", 13300f, 15200f, NpcRole.Buffer),
        new("anvil_frostmere", "Anvil", 11200f, 39300f, NpcRole.Anvil),
    };

    /// <summary>The monster camps, out in the fields.</summary>
    public static readonly SpawnZone[] SpawnZones =
    {
        new(29500f, 23000f, 900f),
        new(17500f, 29000f, 700f),
        new(40000f, 31000f, 1200f),
        new(44500f, 32500f, 1000f),
        new(12000f, 10000f, 1100f),
        new(43000f, 10000f, 1300f),
        new(10000f, 43500f, 1200f),
    };

    /// <summary>A road from the home town to each other place, bending once on the way.</summary>
    public static readonly RoadPath[] Roads = Towns.All.Skip(1).Select(t =>
    {
        var home = Towns.All[0];
        return new RoadPath($"road_{t.Id}", new Vec2[] { new(home.X, home.Y), new(t.X, home.Y), new(t.X, t.Y) });
    }).ToArray();

    /// <summary>Whether a point lies inside any town's safe zone.</summary>
    public static bool InAnySafeZone(float x, float y) =>
        Towns.All.Any(t => (t.X - x) * (t.X - x) + (t.Y - y) * (t.Y - y) <= t.Radius * t.Radius);
}
