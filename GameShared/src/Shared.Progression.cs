namespace Game.Shared;

/// <summary>
/// Sent to one player with their character's progression: current level and the
/// running totals toward the next level.
/// </summary>
public record ProgressUpdate(
    int Level, long Exp, long ExpToNext, bool LeveledUp, int SkillPoints = 0);

/// <summary>
/// A lingering area effect kicked off by a skill, broadcast to everyone so they can
/// spawn a matching ground effect at <paramref name="X"/>/<paramref name="Y"/> with the
/// given <paramref name="Radius"/>.
/// </summary>
public record AreaEffectEvent(float X, float Y, float Radius, AreaEffectKind Kind);
