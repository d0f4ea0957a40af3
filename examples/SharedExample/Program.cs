/*
 * A console program over the shared library: given a job name and its input on the command line, it
 * prints what the library computes. Run with no arguments for the list of jobs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Shared;

// Each job maps its name to a usage text and a function that receives only the arguments after the
// job name. The usage text gives the argument syntax, then two spaces, then what the job prints.
// The function's object is printed through its ToString, so a job can return a formatted string, a
// number or a bool.
var jobs = new Dictionary<string, (string Usage, Func<string[], object> Run)>
{
    ["look"] = ("<name>  NPC gender and look from a roster name",
        a => $"{Appearance.NpcGender(a[0])} {Appearance.NpcLook(a[0])}"),
    ["clamp"] = ("<Male|Female> <hair> <hairColor> <skin>  a chosen look pinned into range",
        a => Appearance.Clamp(Enum.Parse<Gender>(a[0]), int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3]))),
    ["npc"] = ("<id> <role> [level]  rank, band, combat archetype and level of an NPC",
        a =>
        {
            // A throwaway NPC is built with the id used as both id and name and placed at 0,0. The
            // level argument is optional: when a third argument is absent, Level is 0, and LevelOf
            // decides what that gives.
            var npc = new NpcDef(a[0], a[0], 0, 0, Enum.Parse<NpcRole>(a[1]), Level: a.Length > 2 ? int.Parse(a[2]) : 0);
            // RankOf is called twice, once to print the rank and once to feed Band, so both show
            // the same rank for the same NPC.
            return $"{NpcRanks.RankOf(npc)} {NpcRanks.Band(NpcRanks.RankOf(npc))} {NpcRanks.ArchetypeOf(npc)} level {NpcRanks.LevelOf(npc)}";
        }),
    ["range"] = ("<authored range> <archetype|-> <level>  a physical skill's effective range",
        a => SkillMath.EffectiveRange(
            new SkillDef("s", "s", BaseClass.Fighter, SkillEffect.PhysicalDamage, 0, 0, 0, float.Parse(a[0]), 0),
            a[1] == "-" ? null : Enum.Parse<Archetype>(a[1]), 150f, int.Parse(a[2]))),
    ["cast"] = ("<base ticks> <wit>  cast ticks adjusted by Wit",
        a => SkillMath.AdjustedCastTicks(int.Parse(a[0]), int.Parse(a[1]))),
    ["charge"] = ("<level> <cap,cap,...>  a charge pool's cap at a level",
        a => new ChargeRule("pool", a[1].Split(',').Select(int.Parse).ToArray()).CapAt(int.Parse(a[0]))),
    ["drop"] = ("<level> <min> <max>  whether a drop entry applies at a level",
        a => new DropEntry("item", 1f, MinLevel: int.Parse(a[1]), MaxLevel: int.Parse(a[2])).AppliesAtLevel(int.Parse(a[0]))),
    ["seat"] = ("<slot>  the price of a subclass seat",
        a => SubclassSlots.PriceOf(int.Parse(a[0]))?.ToString() ?? "free or not sold"),
    ["enrage"] = ("<world:true|false> <seconds> <seconds2>  a boss's effective enrage clocks",
        a =>
        {
            // The boss is built with two empty collections and only the world flag and the two
            // enrage settings. What it prints is what Enrage1 and Enrage2 derive from those three
            // inputs, not the raw seconds typed.
            var boss = new BossProfile([], [], World: bool.Parse(a[0]), EnrageSeconds: int.Parse(a[1]), EnrageSeconds2: int.Parse(a[2]));
            return $"stage 1 {boss.Enrage1}s, stage 2 {boss.Enrage2}s";
        }),
    ["table"] = ("<race> <Fighter|Mage> <archetype|->  a registered first- or second-class table",
        a => Rows(ClassSkills.For(Enum.Parse<Race>(a[0]), Enum.Parse<BaseClass>(a[1]), a[2] == "-" ? null : Enum.Parse<Archetype>(a[2])))),
    ["third-table"] = ("<race> <discipline>  a registered third-class table",
        a => Rows(ClassSkills.Third(Enum.Parse<Race>(a[0]), Enum.Parse<Discipline>(a[1])))),
    ["fourth-table"] = ("<race> <discipline>  a registered fourth-class table (the shared rows come apart)",
        a => Rows(ClassSkills.Fourth(Enum.Parse<Race>(a[0]), Enum.Parse<Discipline>(a[1])))),
    ["third"] = ("<id>  a third class by id, with the id an older one maps to",
        a => $"{ThirdClassCatalog.Get(ThirdClassCatalog.Surviving(int.Parse(a[0])))?.ToString() ?? "no such class"}"),
    ["classes"] = ("<second class id>  the third classes under a second class",
        a => string.Join(Environment.NewLine, ThirdClassCatalog.ForParent(int.Parse(a[0])))),
    ["disciplines"] = ("<race> <archetype>  the disciplines a second class specialises into",
        a => Disciplines.Of(Enum.Parse<Race>(a[0]), Enum.Parse<Archetype>(a[1]))),
    ["skill"] = ("<skill id>  a catalogued skill's delivery and whether it is hostile",
        a => SkillCatalog.Get(a[0]) is { } def ? $"{def.Name}: {def.Category}, {SkillFxRules.Delivery(def)}, hostile {SkillFxRules.IsHostile(def)}" : "unknown skill"),
    ["box"] = ("<box id>  what a box holds",
        a => BoxCatalog.Get(a[0]) is { } box
            ? $"{box.Id} (pick {box.PickCount}, one of: {box.OneOf})" + string.Concat(box.Entries.Select(e =>
                $"{Environment.NewLine}  {e.ItemId} x{e.MinQty}-{e.MaxQty} at {e.Chance:P0}{(e.ForClass is { } c ? $" for {c}" : "")}{(BoxCatalog.Get(e.ItemId) != null ? " (a box)" : "")}"))
            : "no such box"),
    ["shop"] = ("  the Mentor Steward's rows in shelf order, with their costs",
        a => string.Join(Environment.NewLine, MentorShop.Rows().Select(r =>
            $"{r.Id} x{r.Row.Qty}: {string.Join(" + ", r.Row.Cost.Select(c => $"{c.Amount} {c.CurrencyItemId}"))}"))),
    ["item"] = ("<item id>  an item's slot and kind, its Permanent price and whether it is a Mentor copy",
        a => ItemCatalog.Get(a[0]) is { } item ? $"{item}, price {MentorShop.PermanentPrice(item)}, copy {MentorShop.IsCopy(item.Id)}" : "no such item"),
    ["sites"] = ("  the ground-biome sites from the towns and fields",
        a => string.Join(Environment.NewLine, Biomes.Sites.Select(site => $"{site.Biome,-8} at ({site.X:0}, {site.Y:0})"))),
    ["town"] = ("<town id>  a town's plan: plaza, avenues, gates and lots",
        a => TownLayout.Plans.FirstOrDefault(p => p.TownId == a[0]) is { } plan
            ? $"{plan.TownId} {plan.Shape}: plaza {plan.PlazaRadius:0} at ({plan.Centre.X:0}, {plan.Centre.Y:0}), {plan.Roads.Length} avenues, {plan.Gates.Length} gates"
              + string.Concat(plan.Lots.Select(l => $"{Environment.NewLine}  {l.Kind,-8} {l.W:0}x{l.H:0} at ({l.Centre.X:0}, {l.Centre.Y:0}) turned {l.AngleDeg:0}"))
            : "no such town; towns: " + string.Join(", ", Towns.All.Select(t => t.Id))),
    ["safe"] = ("<x> <y>  whether a point is in a safe zone, and how far the nearest road is",
        a => $"safe {WorldMap.InAnySafeZone(float.Parse(a[0]), float.Parse(a[1]))}, road {WorldMap.Roads.Min(r => r.DistanceTo(float.Parse(a[0]), float.Parse(a[1]))):0} away"),
    ["hour"] = ("<utc time, e.g. 2026-12-15T13:30:00Z>  the game's hour of day",
        a => GameClock.HourOfDay(DateTime.Parse(a[0], null, System.Globalization.DateTimeStyles.AdjustToUniversal)).ToString("0.00")),
};

// Running with no arguments is a request for help, so the usage list is printed and the exit code
// is 0. A name that is not a job prints the same list but exits with 1, so scripts can tell the
// two cases apart.
if (args.Length == 0 || !jobs.TryGetValue(args[0], out var job))
{
    Console.WriteLine("usage: SharedExample <job> <input...>");
    // Each dictionary entry is deconstructed into its name and its (Usage, Run) pair. The function
    // is discarded because only the text is listed.
    foreach (var (name, (usage, _)) in jobs) Console.WriteLine($"  {name} {usage}");
    return args.Length == 0 ? 0 : 1;
}
try
{
    // args[1..] drops the job name, so each job's a[0] is its first input. Too few inputs make
    // a[i] throw IndexOutOfRangeException. Bad numbers throw FormatException, and unknown enum
    // names make Enum.Parse throw ArgumentException; all three are caught below.
    Console.WriteLine(job.Run(args[1..]));
    return 0;
}
catch (Exception e) when (e is FormatException or IndexOutOfRangeException or ArgumentException)
{
    // The error goes to standard error. It repeats the job's usage together with the exception's
    // message, so the user sees both the expected form and what went wrong.
    Console.Error.WriteLine($"{args[0]}: {job.Usage} ({e.Message})");
    return 1;
}

// This helper prints the row count first, then one indented line per row. The learn level is
// right-aligned to two characters, so level 5 prints as " 5" and lines up under level 40. An empty
// table prints just "0 rows".
static string Rows(IReadOnlyList<ClassSkill> rows) =>
    $"{rows.Count} rows" + string.Concat(rows.Select(r => $"{Environment.NewLine}  level {r.LearnLevel,2}  {r.SkillId} {r.SkillLevel}"));
