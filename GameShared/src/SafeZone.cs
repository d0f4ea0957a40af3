namespace Game.Shared;

/// <summary>
/// A circular safe zone, optionally gated by a city id.
/// </summary>
public record SafeZone(string Id, string Name, float X, float Y, float Radius,
    string GatedByCityId = "", bool RegenBoost = true, bool DungeonEntrance = false);
