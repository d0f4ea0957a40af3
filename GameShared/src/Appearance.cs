/*
 * Holds the character look catalog as index tables and clamps chosen indices into range. It also
 * gives each town character a gender and a look derived only from its name, so every client
 * computes the same result.
 */
using System;
using System.Collections.Generic;

namespace Game.Shared;

/// <summary>
/// Character creation + the look catalog: five hairstyles and eight hair colors per gender,
/// five skin tones. The indices are serialized in the save and sent over the wire — APPEND new
/// entries to the catalogs, NEVER reorder.
/// </summary>
public static class Appearance
{
    /// <summary>
    /// Both hairstyle name arrays have five entries, so one bound serves either gender.
    /// </summary>
    public const int HairStyles = 5;

    public static readonly string[] HairStyleNamesMale = { "Parted", "Long", "Buzzed", "Parted + beard", "Buzzed + beard" };
    public static readonly string[] HairStyleNamesFemale = { "Long", "Buns", "Parted", "Short", "Long + buns" };

    public static readonly string[] HairColorNames = { "Black", "Dark brown", "Brown", "Auburn", "Blonde", "Ash", "Grey", "Red" };
    public static readonly string[] SkinToneNames = { "Pale", "Light", "Medium", "Tan", "Deep" };

    public static int HairColors => HairColorNames.Length;
    public static int SkinTones => SkinToneNames.Length;

    public static string[] HairStyleNames(Gender g) => g == Gender.Female ? HairStyleNamesFemale : HairStyleNamesMale;

    /// <summary>
    /// Any gender other than Female becomes Male, and each index is pinned to its nearest valid
    /// end: hair 9 becomes 4, and skin -3 becomes 0.
    /// </summary>
    public static (Gender Gender, byte Hair, byte HairColor, byte Skin) Clamp(Gender gender, int hair, int hairColor, int skin) => (
        gender == Gender.Female ? Gender.Female : Gender.Male,
        (byte)Math.Clamp(hair, 0, HairStyles - 1),
        (byte)Math.Clamp(hairColor, 0, HairColors - 1),
        (byte)Math.Clamp(skin, 0, SkinTones - 1));

    /// <summary>
    /// The comparer ignores case, so "maeve" also counts as female.
    /// </summary>
    private static readonly HashSet<string> FemaleNames = new HashSet<string>(new[]
    {
        "Brida", "Bryn", "Cera", "Edda", "Ilse", "Ilva", "Ingra", "Maela", "Maeve", "Miren", "Mora",
        "Nerys", "Nim", "Nyra", "Orla", "Rhosa", "Rilla", "Sela", "Sigrid", "Thessa", "Vess", "Ylva",
    }, StringComparer.OrdinalIgnoreCase);

    /// <summary>Town NPCs are gendered by their roster name.</summary>
    public static Gender NpcGender(string personalName) => FemaleNames.Contains(personalName ?? "") ? Gender.Female : Gender.Male;

    /// <summary>Deterministic per-NPC look (a stable name hash), so everyone sees the same town.</summary>
    public static (byte Hair, byte HairColor, byte Skin) NpcLook(string personalName)
    {
        // This is the 32-bit FNV-1a offset basis and prime. In an unchecked context each product
        // wraps modulo 2^32.
        uint h = 2166136261;
        foreach (char c in personalName ?? "") h = (h ^ c) * 16777619u;
        // Dividing by 7 and 61 before the modulo takes each field from a different part of the
        // hash. A null or empty name leaves the offset basis, so it always gets the same look.
        return ((byte)(h % (uint)HairStyles), (byte)((h / 7) % (uint)HairColors), (byte)((h / 61) % (uint)SkinTones));
    }
}
