/*
 * One world entity's state as the server sends it: who it is (kind, race, class, gender, look, mob
 * category and role), where it stands on the server plane with its warp marker and server tick, and
 * what it wears and whether it is dead. The client keeps one view per entity id from these.
 */
using System;

namespace Game.Shared;

public enum MobCategory { Beast, Humanoid, Undead, Monster }

public enum MobRole { Grunt, Captain, Boss }

/// <summary>One entity's state; Tick is the server tick it was taken at.</summary>
public record EntityDto
{
    public Guid Id { get; init; }
    public string Name { get; init; } = "";
    public EntityKind Kind { get; init; }
    public float X { get; init; }
    public float Y { get; init; }
    /// <summary>Changes when the entity is moved rather than walked, so viewers snap.</summary>
    public byte Warp { get; init; }
    public long Tick { get; init; }
    public bool Dead { get; init; }
    public Race Race { get; init; }
    public Gender Gender { get; init; }
    public BaseClass BaseClass { get; init; }
    public int Hair { get; init; }
    public int HairColor { get; init; }
    public int Skin { get; init; }
    public MobCategory Category { get; init; }
    public MobRole Role { get; init; }
    public WeaponType Weapon { get; init; }
    public bool Magic { get; init; }
    public bool Shield { get; init; }
    public bool Armored { get; init; }
}

/// <summary>The local character's stats, as far as the client reads them.</summary>
public record CharacterStats(MoveState MoveState);
