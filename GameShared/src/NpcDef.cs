namespace Game.Shared;

/// <summary>An interactable NPC in the world.</summary>
public record NpcDef(string Id, string Name, float X, float Y, NpcRole Role,
    bool CanDie = false, bool Retaliate = false, int Level = 0);
