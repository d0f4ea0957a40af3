/*
 * Lays out every town by rule from its safe zone: a plaza at the centre, avenues running out to
 * gates on the zone's edge, and lots along both sides of each avenue, kept inside the zone and off
 * every road. The avenues' turn comes from a hash of the town id, so the same towns always give the
 * same plans.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared;

public static class TownLayout
{
    private const float RoadWidth = 240f;
    private const float LotW = 800f, LotH = 600f, LotGap = 60f, LotStep = 900f;

    /// <summary>One plan per town, in Towns.All order.</summary>
    public static readonly TownPlan[] Plans = Towns.All.Select(PlanOf).ToArray();

    private static TownPlan PlanOf(SafeZone zone)
    {
        var centre = new Vec2(zone.X, zone.Y);
        float plaza = zone.Radius * 0.2f;
        int avenues = zone.Radius >= 2000f ? 4 : 2;
        uint h = 2166136261;
        foreach (char c in zone.Id) h = (h ^ c) * 16777619u;
        float turn = h % 90;

        var roads = new List<TownStrip>();
        var gates = new List<TownGate>();
        for (int k = 0; k < avenues; k++)
        {
            float deg = turn + k * 360f / avenues;
            var gate = At(centre, deg, zone.Radius);
            roads.Add(new TownStrip(centre, gate, RoadWidth, false));
            gates.Add(new TownGate(gate, deg));
        }

        // Lots front their avenue on both sides, from the plaza outward; the first pair on each
        // avenue takes the town's public buildings, the rest are houses with an open yard every
        // fourth.
        LotKind[] civic = { LotKind.Temple, LotKind.Hall, LotKind.Guild, LotKind.Pavilion };
        var lots = new List<TownLot>();
        int houses = 0;
        for (int k = 0; k < avenues; k++)
        {
            float deg = turn + k * 360f / avenues;
            for (int n = 0; ; n++)
            {
                float along = plaza + LotW / 2f + 200f + n * LotStep;
                if (along + LotW / 2f > zone.Radius) break;
                foreach (int side in new[] { 1, -1 })
                {
                    var onRoad = At(centre, deg, along);
                    var lotCentre = At(onRoad, deg + 90f * side, RoadWidth / 2f + LotGap + LotH / 2f);
                    var kind = n > 0 ? (++houses % 4 == 0 ? LotKind.OpenYard : LotKind.House)
                        : side > 0 ? civic[k % civic.Length] : LotKind.Shop;
                    var lot = new TownLot(lotCentre, LotW, LotH, deg, kind, $"{zone.Name} {kind} {lots.Count + 1}");
                    if (Inside(lot, zone) && !roads.Any(r => Overlaps(lot, r))) lots.Add(lot);
                }
            }
        }
        return new TownPlan(zone.Id, TownShape.Radial, centre, plaza, roads.ToArray(), lots.ToArray(), gates.ToArray());
    }

    private static Vec2 At(Vec2 from, float deg, float distance)
    {
        double a = deg * Math.PI / 180.0;
        return new Vec2(from.X + (float)(Math.Cos(a) * distance), from.Y + (float)(Math.Sin(a) * distance));
    }

    /// <summary>A lot's point in its own frame: x along its W axis, y along its H axis.</summary>
    private static (float X, float Y) Local(TownLot lot, float x, float y)
    {
        double a = lot.AngleDeg * Math.PI / 180.0;
        float dx = x - lot.Centre.X, dy = y - lot.Centre.Y;
        return ((float)(dx * Math.Cos(a) + dy * Math.Sin(a)), (float)(-dx * Math.Sin(a) + dy * Math.Cos(a)));
    }

    /// <summary>Whether all four corners of the lot lie within the zone.</summary>
    private static bool Inside(TownLot lot, SafeZone zone)
    {
        double a = lot.AngleDeg * Math.PI / 180.0;
        for (int cx = -1; cx <= 1; cx += 2)
            for (int cy = -1; cy <= 1; cy += 2)
            {
                double x = lot.Centre.X + cx * lot.W / 2 * Math.Cos(a) - cy * lot.H / 2 * Math.Sin(a);
                double y = lot.Centre.Y + cx * lot.W / 2 * Math.Sin(a) + cy * lot.H / 2 * Math.Cos(a);
                if ((x - zone.X) * (x - zone.X) + (y - zone.Y) * (y - zone.Y) > zone.Radius * zone.Radius) return false;
            }
        return true;
    }

    /// <summary>Whether a road strip, widened by half its width, crosses the lot.</summary>
    private static bool Overlaps(TownLot lot, TownStrip road)
    {
        float len = MathF.Sqrt((road.B.X - road.A.X) * (road.B.X - road.A.X) + (road.B.Y - road.A.Y) * (road.B.Y - road.A.Y));
        int samples = Math.Max(1, (int)(len / 20f));
        for (int i = 0; i <= samples; i++)
        {
            float t = i / (float)samples;
            var (x, y) = Local(lot, road.A.X + t * (road.B.X - road.A.X), road.A.Y + t * (road.B.Y - road.A.Y));
            if (Math.Abs(x) < lot.W / 2f + road.Width / 2f && Math.Abs(y) < lot.H / 2f + road.Width / 2f) return true;
        }
        return false;
    }
}
