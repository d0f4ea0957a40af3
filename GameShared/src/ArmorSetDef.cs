namespace Game.Shared;

/// <summary>
/// A named armor set: the class it grants a flat bonus to, its stat mods, and its defence /
/// cast-speed modifiers.
/// </summary>
public record ArmorSetDef(string Id, string Name, ClassFlatBonus Bonus, StatMods Mods = default,
    float DefencePct = 0f, float CastSpeedPct = 0f, string AccessorySetId = "",
    ArmorSlot[]? RequiredSlots = null, StatMods ShieldBonus = default);
