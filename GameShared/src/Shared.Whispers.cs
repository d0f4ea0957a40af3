using System;

namespace Game.Shared;

/// <summary>
/// One lingering summoned whisp, snapshotted each <see cref="ServerMessage.WhispList"/>
/// broadcast. <paramref name="SummonSkillId"/> picks the client prefab (one per summon
/// skill), <paramref name="X"/>/<paramref name="Y"/> are world tiles (the client applies
/// the iso projection), <paramref name="OwnerId"/> lets the caster see their own
/// whisp(s), and <paramref name="Name"/> is the whisp's caption.
/// </summary>
public record WhispDto(string SummonSkillId, Guid OwnerId, string Name,
    float X, float Y, int SecondsLeft);

/// <summary>Full snapshot (possibly empty) of every whisp currently alive. Sent to
/// everyone on <see cref="ServerMessage.WhispList"/>; a player's whisps clear when the
/// next (empty) snapshot arrives after they're gone.</summary>
public record WhispList(WhispDto[] Whisps);
