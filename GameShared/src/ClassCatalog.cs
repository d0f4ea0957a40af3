/*
 * The playable second-tier classes, their disciplines and the display names of the classes above
 * them. Every race plays a Tank, Warrior and Rogue fighter and a Nuker and Healer mage; ids follow
 * that order race by race.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared;

public static class ClassCatalog
{
    private static readonly (BaseClass Class, Archetype Archetype)[] Paths =
    {
        (BaseClass.Fighter, Archetype.Tank), (BaseClass.Fighter, Archetype.Warrior), (BaseClass.Fighter, Archetype.Rogue),
        (BaseClass.Mage, Archetype.Nuker), (BaseClass.Mage, Archetype.Healer),
    };

    /// <summary>Every playable second-tier class, in id order.</summary>
    public static readonly SecondClassDef[] Playable = ClassSkills.AllRaces
        .SelectMany(race => Paths.Select(p => (race, p.Class, p.Archetype)))
        .Select((c, i) => new SecondClassDef(i + 1, $"{c.race} {c.Archetype}", c.race, c.Class, c.Archetype))
        .ToArray();
}

public static class Disciplines
{
    /// <summary>
    /// The disciplines a second-tier class specialises into: the first always, the second where the
    /// class has one. A Rogue's pair depends on its race: a blade discipline and a bow discipline.
    /// </summary>
    public static (Discipline, Discipline?) Of(Race race, Archetype archetype) => archetype switch
    {
        Archetype.Tank => (Discipline.Bulwark, Discipline.Vanguard),
        Archetype.Warrior => (Discipline.Ravager, Discipline.Warlord),
        Archetype.Healer => (Discipline.Lightbringer, Discipline.Warchanter),
        Archetype.Nuker => (Discipline.Magus, null),
        Archetype.Rogue => race switch
        {
            Race.Elf => (Discipline.Phantom, Discipline.Trapper),
            Race.Demon => (Discipline.Venomweaver, Discipline.Hunter),
            _ => (Discipline.Nullblade, Discipline.Sharpshooter),
        },
        _ => throw new ArgumentOutOfRangeException(nameof(archetype), archetype, "no third class"),
    };
}

public static class ClassNames
{
    /// <summary>A third class's display name, such as "Elf Phantom".</summary>
    public static string Third(Discipline discipline, Race race) => $"{race} {discipline}";
}
