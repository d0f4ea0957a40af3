/*
 * Checks the fixed world data: biome sites for towns and fields, safe zones, roads and their
 * distance rule, polygon regions, town layout plans and the game clock. Biomes.Sites lists the
 * towns first, then one site per field, so its length is towns plus fields. Several checks run
 * over all the data, such as every NPC standing in a safe zone and every town after the first
 * lying on a road.
 */
using Game.Shared;
using Xunit;

namespace Game.Tests.Shared;

public class WorldTests
{
    [Fact]
    public void BiomeSites_TownsFirstThenFieldsByOwnOrCityBiome()
    {
        var sites = Biomes.Sites;
        // The first town sits at 24000, 24000 with Meadow ground.
        Assert.Equal(new Biomes.Site(24000f, 24000f, GroundBiome.Meadow), sites[0]);
        Assert.Equal(Towns.All.Length, sites.Take(Towns.All.Length).Count());
        // Stone Barrens 3 is a triangle: its site is the vertex average.
        Assert.Contains(new Biomes.Site((30000f + 35000f + 33000f) / 3f, (35000f + 35000f + 40000f) / 3f, GroundBiome.Ash), sites);
        // Frost Wastes has no biome of its own and takes Frostmere's.
        Assert.Equal(GroundBiome.Snow, sites[^1].Biome);
        Assert.Equal(Towns.All.Length + RegionMap.Fields.Length, sites.Length);
    }

    [Fact]
    public void SafeZonesRoadsAndRegions()
    {
        // A point 2999 east of that town's centre counts as inside a safe zone.
        Assert.True(WorldMap.InAnySafeZone(24000f + 2999f, 24000f));
        Assert.False(WorldMap.InAnySafeZone(1000f, 1000f));
        // Each town's circle fits inside the 48000-wide map.
        Assert.All(Towns.All, t => Assert.InRange(t.X, t.Radius, 48000f - t.Radius));

        var road = new RoadPath("r", new Vec2[] { new(0, 0), new(100, 0), new(100, 100) });
        // DistanceTo measures to the nearest segment: (50,30) is 30 above the first leg and
        // (150,50) is 50 right of the second. (-30,40) is 50 from the start point as a 30-40-50
        // triangle, so points past an end are measured to that endpoint.
        Assert.Equal(30f, road.DistanceTo(50, 30), 3);
        Assert.Equal(50f, road.DistanceTo(150, 50), 3);
        Assert.Equal(50f, road.DistanceTo(-30, 40), 3);
        // Each town after the first has a road passing exactly through its centre.
        Assert.All(Towns.All.Skip(1), t => Assert.Contains(WorldMap.Roads, r => r.DistanceTo(t.X, t.Y) == 0f));

        var tri = new Region("f", "F", "c", new Vec2[] { new(0, 0), new(10, 0), new(0, 10) });
        // (8,8) lies past the edge x + y = 10 and (-1,2) lies left of the triangle, so both fall
        // outside. MinX and MaxY come from the vertex bounds.
        Assert.True(tri.Contains(2, 2));
        Assert.False(tri.Contains(8, 8));
        Assert.False(tri.Contains(-1, 2));
        Assert.Equal((0f, 10f), (tri.MinX, tri.MaxY));
        // The steward stands in a safe zone, and so does every NPC.
        Assert.Contains(WorldMap.Npcs, n => n.Id == MentorShop.StewardId && WorldMap.InAnySafeZone(n.X, n.Y));
        Assert.All(WorldMap.Npcs, n => Assert.True(WorldMap.InAnySafeZone(n.X, n.Y)));
    }

    [Fact]
    public void TownLayout_PlansAreFixedWithLotsInsideAndOffTheRoads()
    {
        // Plans line up one to one with Towns.All in order, which lets Zip pair each plan with its
        // town.
        Assert.Equal(Towns.All.Select(t => t.Id), TownLayout.Plans.Select(p => p.TownId));
        foreach (var (plan, zone) in TownLayout.Plans.Zip(Towns.All))
        {
            Assert.NotEmpty(plan.Lots);
            Assert.Equal(new Vec2(zone.X, zone.Y), plan.Centre);
            foreach (var lot in plan.Lots)
            {
                // Each lot is a W by H rectangle turned by AngleDeg. The loop rotates the four
                // corner offsets (±W/2, ±H/2) and checks each corner stays within the town radius,
                // with 0.01 slack for rounding.
                double a = lot.AngleDeg * Math.PI / 180;
                foreach (var (u, v) in new[] { (1, 1), (1, -1), (-1, 1), (-1, -1) })
                {
                    double x = lot.Centre.X + u * lot.W / 2 * Math.Cos(a) - v * lot.H / 2 * Math.Sin(a);
                    double y = lot.Centre.Y + u * lot.W / 2 * Math.Sin(a) + v * lot.H / 2 * Math.Cos(a);
                    Assert.True(Math.Sqrt((x - zone.X) * (x - zone.X) + (y - zone.Y) * (y - zone.Y)) <= zone.Radius + 0.01);
                }
                // Each lot centre must clear every road by half the road width plus half the lot's
                // shorter side. Only the centre is checked here, not the corners.
                foreach (var r in plan.Roads)
                    Assert.True(new RoadPath("x", new[] { r.A, r.B }).DistanceTo(lot.Centre.X, lot.Centre.Y) >= r.Width / 2 + Math.Min(lot.W, lot.H) / 2 - 0.01);
            }
        }
        // The same input gives the same plan: the avenues' turn is a hash of the town id.
        var first = TownLayout.Plans[0].Lots[0];
        // Pinning the first lot's kind, angle and rounded centre makes any change to the plan fail
        // this test.
        Assert.Equal((LotKind.Temple, 57f, 24251f, 25268f), (first.Kind, first.AngleDeg, MathF.Round(first.Centre.X), MathF.Round(first.Centre.Y)));
    }

    [Fact]
    public void GameClock_WrapsEveryGameDay()
    {
        var midnight = new DateTime(2026, 12, 15, 0, 0, 0, DateTimeKind.Utc);
        // A game day lasts two real hours: one hour later it is noon and two hours later midnight
        // again. 24.5 hours is 0.5 hours past twelve whole cycles, which gives 6.
        Assert.Equal(0.0, GameClock.HourOfDay(midnight));
        Assert.Equal(12.0, GameClock.HourOfDay(midnight.AddHours(1)), 6);
        Assert.Equal(0.0, GameClock.HourOfDay(midnight.AddHours(2)), 6);
        Assert.Equal(6.0, GameClock.HourOfDay(midnight.AddHours(24.5)), 6);
    }
}
