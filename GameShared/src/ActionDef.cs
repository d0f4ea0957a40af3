namespace Game.Shared;

/// <summary>An Action Wheel entry: what it is, what it needs.
/// Command, when set, is the slash text it runs.</summary>
public record ActionDef(string Id, string Name, string Icon, string Description,
    ActionNeeds Needs = ActionNeeds.Nothing, string? Command = null);
