/*
 * Immutable charge pool rule: per-level caps, gain rates and spend limits.
 */
using System;

namespace Game.Shared;

public sealed record ChargeRule(
    string Pool, int[]? Caps = null, int GatherPerUse = 0,
    float OnBasicHit = 0f, float OnBasicCrit = 0f,
    int SpendMax = 0, float PowerPerCharge = 0f) {

    /// <summary>
    /// Out-of-range levels clamp to the first or last cap; null or empty caps give 0.
    /// </summary>
    public int CapAt(int level) =>
        Caps is null || Caps.Length == 0 ? 0 :
        Caps[Math.Clamp(level - 1, 0, Caps.Length - 1)];
}
