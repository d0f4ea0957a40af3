/*
 * The registry the class-skill tables fill: rows keyed by race, base class and archetype for the first
 * and second classes, by race and discipline for the third and fourth, and one list of rows every
 * fourth class shares. A repeat registration under a key appends to what is there. Lookups answer
 * the rows registered under a key, in registration order, or nothing.
 */
using System;
using System.Collections.Generic;

namespace Game.Shared;

/// <summary>Which skills each class path learns at which level, as the tables register them.</summary>
public static class ClassSkills
{
    /// <summary>The races the tables are built for.</summary>
    public static readonly Race[] AllRaces = { Race.Human, Race.Elf, Race.Demon };

    private static readonly Dictionary<(Race, BaseClass, Archetype?), List<ClassSkill>> Classes = new();
    private static readonly Dictionary<(Race, Discipline), List<ClassSkill>> Thirds = new();
    private static readonly Dictionary<(Race, Discipline), List<ClassSkill>> Fourths = new();
    private static readonly List<ClassSkill> FourthShared = new();

    private static void Add<TKey>(Dictionary<TKey, List<ClassSkill>> table, TKey key, ClassSkill[] rows)
    {
        if (!table.TryGetValue(key, out var list)) table[key] = list = new List<ClassSkill>();
        list.AddRange(rows);
    }

    /// <summary>A first-class (null archetype) or second-class ladder.</summary>
    public static void Register(Race race, BaseClass baseClass, Archetype? archetype, ClassSkill[] skills) =>
        Add(Classes, (race, baseClass, archetype), skills);

    /// <summary>A third-class list, looked up by race and discipline.</summary>
    public static void RegisterThird(Race race, Discipline discipline, params ClassSkill[] skills) =>
        Add(Thirds, (race, discipline), skills);

    public static void RegisterFourth(Race race, Discipline discipline, params ClassSkill[] skills) =>
        Add(Fourths, (race, discipline), skills);

    /// <summary>Rows every fourth class learns.</summary>
    public static void RegisterFourthShared(ClassSkill[] skills) => FourthShared.AddRange(skills);

    public static IReadOnlyList<ClassSkill> For(Race race, BaseClass baseClass, Archetype? archetype) =>
        Find(Classes, (race, baseClass, archetype));

    public static IReadOnlyList<ClassSkill> Third(Race race, Discipline discipline) => Find(Thirds, (race, discipline));

    public static IReadOnlyList<ClassSkill> Fourth(Race race, Discipline discipline) => Find(Fourths, (race, discipline));

    public static IReadOnlyList<ClassSkill> Shared()
    {
        ClassSkillTables.Touch();
        return FourthShared;
    }

    private static IReadOnlyList<ClassSkill> Find<TKey>(Dictionary<TKey, List<ClassSkill>> table, TKey key)
    {
        ClassSkillTables.Touch();
        return table.TryGetValue(key, out var list) ? list : Array.Empty<ClassSkill>();
    }
}
