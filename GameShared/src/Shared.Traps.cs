namespace Game.Shared;

/// <summary>Full snapshot of one player's rune-trap buffer (0–2 entries). Sent only to
/// the trap owner via <see cref="ServerMessage.TrapList"/>.</summary>
public record TrapList(TrapDto[] Traps);
