namespace Game.Shared;

/// <summary>One boss skill, optionally gated to a band of the boss's HP fraction.</summary>
public record BossSkillEntry(string SkillId, float MinHpFraction = 0f, float MaxHpFraction = 1f);

/// <summary>
/// A scripted boss encounter step: when the boss drops to (or below) this HP ratio it
/// announces loudly, optionally enrages and optionally brings in a number of adds of the
/// given template, with their level offset from the boss.
/// </summary>
public record BossPhase(
    float HpFraction,
    string Announce,
    bool Enrage = false,
    string? AddTemplateId = null,
    int AddCount = 0,
    int AddLevelOffset = 0);

/// <summary>
/// Everything an authored boss needs beyond the plain monster template system: its
/// kit (skills), its scripted phases, its stat multipliers and solo/world flags, and
/// its two enrage clocks. Bosses without a profile fight exactly as before — this is
/// purely additive, never a breaking change to plain monsters.
/// </summary>
public record BossProfile(
    BossSkillEntry[] Skills,
    BossPhase[] Phases,
    // Solo encounter tuning.
    bool Solo = false,
    // World-boss tuning.
    bool World = false,
    float HpMult = 1f,
    float PAtkMult = 1f,
    float MAtkMult = 1f,
    float PDefMult = 1f,
    float MDefMult = 1f,
    int EnrageSeconds = 0,
    int EnrageSeconds2 = 0) // stage-2 (leash) seconds; 0 = 10800 world / 1800 trigger
{
    /// <summary>Effective stage-1 (own-home) enrage seconds: the authored value, or
    /// 20m trigger-spawned / 120m world.</summary>
    public int Enrage1 => EnrageSeconds > 0 ? EnrageSeconds : (World ? 7200 : 1200);

    /// <summary>Effective stage-2 (leash) seconds: the authored value, or 30m
    /// trigger-spawned / 180m world.</summary>
    public int Enrage2 => EnrageSeconds2 > 0 ? EnrageSeconds2 : (World ? 10800 : 1800);
}
