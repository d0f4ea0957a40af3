using System;

namespace Game.Shared;

public partial record PotionStatus(float CooldownSeconds, string ActiveEffect);

/// <summary>One skill's cooldown remainder in seconds.</summary>
public partial record CooldownEntry(string Id, float Seconds);

/// <summary>A set of cooldown remainders.</summary>
public partial record CooldownUpdate(CooldownEntry[] Entries);

/// <summary>Which HUD tray a buff belongs to.</summary>
public enum BuffRow { Buff = 0, BuffRow1 = 1, Debuff = 2, DebuffRow1 = 3 }

/// <summary>One status-effect tile: name, description (tooltip), remaining
/// seconds, plus optional identity key, stack count, row, icon path and the
/// skill details of its source.</summary>
public partial record BuffDto(string Name, string Description, float SecondsLeft, bool IsDebuff,
    string Key = "", int Stacks = 1, BuffRow Row = BuffRow.Buff,
    string Icon = "", string SourceSkillId = "",
    string SourceName = "", int Level = 0, bool Suppressed = false, bool Counts = false,
    string IconSkillId = "");

/// <summary>The player's own row of Buff/Debuff tiles.</summary>
public partial record BuffUpdate(BuffDto[] Buffs);

/// <summary>One buff batch for another target, keyed by that target's id.</summary>
public partial record TargetBuffUpdate(Guid TargetId, BuffDto[] Buffs);

/// <summary>A character's learned skills and unspent skill points.</summary>
public partial record LearnedSkills(SkillRef[] Skills, int SkillPoints);

/// <summary>One learned skill: id + learned level.</summary>
public partial record SkillRef(string Id, int Level);
