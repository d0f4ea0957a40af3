/*
 * The enums of the world and its items: ground biomes, town shapes and lots, chat channels, quest
 * steps and action needs, and equipment slots with their attribute tiers.
 */
namespace Game.Shared;

/// <summary>
/// Ground biomes. The first seven index PropScatter's seven tables in order (Grass_Green,
/// Waterlands_Grass, DeadLands_Ground, Scrubland, SnowGrass, MountainBases, ChasmRock); the client's
/// names alias them. Water and Road come after.
/// </summary>
public enum GroundBiome
{
    Meadow, Marsh, Ash, Moor, Snow, Highland, Lava, Water, Road,
    MossyField = Meadow, ThornHollow = Marsh, MoonlitGlade = Ash, BarrowHeath = Moor,
    Icereach = Snow, Stonecrag = Highland, FungalGloom = Lava,
}

public enum TownShape { Radial }

public enum LotKind { House, Shop, Temple, Hall, Guild, Pavilion, OpenYard }

public enum ChatChannel { Local, Whisper }

public enum QuestStepType { Talk, Kill, Gather }

public enum ActionNeeds { Nothing, Target }

public enum EquipSlot { Weapon, Armor, Shield, Jewel }

public enum ArmorSlot { Head, Body, Hands, Feet }

public enum JewelType { Ring, Earring, Necklace }

public enum AttributeType { Fire, Water, Wind, Earth, Holy, Dark }

/// <summary>How strong a gear tier's attributes run; None carries none.</summary>
public enum AttrTier { None, Low, Mid, High }
