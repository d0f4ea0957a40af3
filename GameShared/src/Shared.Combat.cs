using System;

namespace Game.Shared;

/// <summary>
/// One combat-log line, broadcast to everyone who can see the fight.
/// <para>
/// <paramref name="Skill"/> is null for a plain basic attack,
/// "" for a skill event with no log name of its own, or the skill's name to announce
/// that the attacker's skill took effect. <paramref name="SkillId"/> names the skill
/// behind the hit, if any.
/// </para>
/// </summary>
public record CombatEvent(
    Guid AttackerId, string AttackerName,
    Guid TargetId, string TargetName,
    int Damage, CombatOutcome Outcome,
    string? Skill = null, string SkillId = "",
    float Swing = 0f);
