/*
 * Fills the shared class-skill registry with hard-coded tables, one private method per class line.
 * The fourth-class methods each build a tuple array of skill id, level, rung, Sp and Price, turn
 * it into ClassSkill objects and pass it to ClassSkills.RegisterFourth once for each race in
 * Races. The dual-blade and archer lines pick their discipline per race through Disciplines.Of.
 * The third-class methods build ClassSkill lists, some with local Ladder helpers that number rungs
 * along a level array, and pass them to ClassSkills.RegisterThird. All methods are private and
 * static, so they run only when called from within ClassSkillTables.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Shared;

public static partial class ClassSkillTables
{
 /// <summary>
 /// Races shared by the three fourth-class methods; the loops register in this order, Human, Elf,
 /// Demon. The third-class methods spell out the same three races inline.
 /// </summary>
 private static readonly Race[] FourthRaces = { Race.Human, Race.Elf, Race.Demon };

 /// <summary>All 4th-class passive skills.</summary>
 private static void PassivesBuffer4th()
 {
  // Rows are grouped by level from 76 to 90. Not every skill appears at every level: mp_capacity
  // only has rows at 76, 78, 81, 83, 86, 88 and 90. Rungs rise with level but can skip, as
  // anti_magic goes 35, 37, 38, 39. Rows for levels 76 to 79 carry a nonzero Sp; from 80 on, Sp is
  // 0 and only Price varies.
  var passives = new (string SkillId, int AuthorLevel, int Rung, int Sp, int Price)[]
  {
      ("anti_magic",          76, 35, 2310000, 1000000),
      ("mage_armor_mastery",  76, 21, 2310000, 250000),
      ("mdef_mastery",        76, 1, 2310000, 250000),
      ("mp_capacity",         76, 9, 2310000, 250000),
      ("spellcaster_weapon_mastery",76,35, 2310000, 500000),
      ("anti_magic",          77, 37, 3560000, 1000000),
      ("mage_armor_mastery",  77, 22, 3560000, 333000),
      ("mdef_mastery",        77, 2, 3560000, 333000),
      ("spellcaster_weapon_mastery",77,37, 3560000, 500000),
      ("anti_magic",          78, 38, 5320000, 1000000),
      ("mage_armor_mastery",  78, 23, 5320000, 200000),
      ("mdef_mastery",        78, 3, 5320000, 200000),
      ("mp_capacity",         78, 10, 5320000, 200000),
      ("mp_cost_mastery",     78, 1, 5320000, 200000),
      ("spellcaster_weapon_mastery",78,39, 5320000, 500000),
      ("anti_magic",          79, 39, 25900000, 1000000),
      ("mage_armor_mastery",  79, 24, 25900000, 333000),
      ("mdef_mastery",        79, 4, 25900000, 333000),
      ("spellcaster_weapon_mastery",79,41, 25900000, 500000),
      ("anti_magic",          80, 40, 0, 5000000),
      ("mage_armor_mastery",  80, 25, 0, 1700000),
      ("mdef_mastery",        80, 5, 0, 1700000),
      ("spellcaster_weapon_mastery",80, 43, 0, 2500000),
      ("anti_magic",          81, 42, 0, 7500000),
      ("mage_armor_mastery",  81, 26, 0, 1500000),
      ("mdef_mastery",        81, 6, 0, 1500000),
      ("mp_capacity",         81, 11, 0, 1500000),
      ("mp_cost_mastery",     81, 2, 0, 1500000),
      ("spellcaster_weapon_mastery",81, 45, 0, 3800000),
      ("anti_magic",          82, 43, 0, 10000000),
      ("mage_armor_mastery",  82, 27, 0, 3300000),
      ("mdef_mastery",        82, 7, 0, 3300000),
      ("spellcaster_weapon_mastery",82, 47, 0, 5000000),
      ("anti_magic",          83, 44, 0, 15000000),
      ("mage_armor_mastery",  83, 28, 0, 3800000),
      ("mdef_mastery",        83, 8, 0, 3800000),
      ("mp_capacity",         83, 12, 0, 3800000),
      ("spellcaster_weapon_mastery",83, 49, 0, 7500000),
      ("anti_magic",          84, 46, 0, 30000000),
      ("mage_armor_mastery",  84, 29, 0, 10000000),
      ("mdef_mastery",        84, 9, 0, 10000000),
      ("spellcaster_weapon_mastery",84, 51, 0, 15000000),
      ("anti_magic",          85, 48, 0, 50000000),
      ("mage_armor_mastery",  85, 30, 0, 16700000),
      ("mdef_mastery",        85, 10, 0, 16700000),
      ("spellcaster_weapon_mastery",85, 53, 0, 25000000),
      ("anti_magic",          86, 50, 0, 37500000),
      ("mage_armor_mastery",  86, 31, 0, 15000000),
      ("magic_resistance",    86,  8, 0, 37500000),
      ("mdef_mastery",        86, 11, 0, 15000000),
      ("mp_capacity",         86, 13, 0, 15000000),
      ("mp_cost_mastery",     86,  3, 0, 15000000),
      ("spellcaster_weapon_mastery",86,55, 0, 37500000),
      ("anti_magic",          87, 52, 0, 100000000),
      ("mage_armor_mastery",  87, 32, 0, 33300000),
      ("mdef_mastery",        87, 12, 0, 33300000),
      ("spellcaster_weapon_mastery",87, 57, 0, 50000000),
      ("anti_magic",          88, 53, 0, 100000000),
      ("mage_armor_mastery",  88, 33, 0, 25000000),
      ("mdef_mastery",        88, 13, 0, 25000000),
      ("mp_capacity",         88, 14, 0, 25000000),
      ("spellcaster_weapon_mastery",88, 59, 0, 50000000),
      ("anti_magic",          89, 55, 0, 100000000),
      ("mage_armor_mastery",  89, 34, 0, 33300000),
      ("mdef_mastery",        89, 14, 0, 33300000),
      ("spellcaster_weapon_mastery",89, 61, 0, 50000000),
      ("anti_magic",          90, 58, 0, 100000000),
      ("mage_armor_mastery",  90, 35, 0, 25000000),
      ("mdef_mastery",        90, 15, 0, 25000000),
      ("mp_capacity",         90, 15, 0, 25000000),
      ("spellcaster_weapon_mastery",90, 63, 0, 50000000),
  };
  // Every race gets the same Warchanter table. The Select and ToArray run inside the loop, so each
  // race's call receives a freshly built array of new ClassSkill objects, in tuple order id,
  // level, rung, Sp, Price.
  foreach (var race in FourthRaces)
   ClassSkills.RegisterFourth(race, Discipline.Warchanter, passives.Select(e => new ClassSkill(e.SkillId, e.AuthorLevel, e.Rung, e.Sp, e.Price)).ToArray());
 }

 /// <summary>All 4th-class passive skills.</summary>
 private static void PassivesDual4th()
 {
  // Same layout as the caster-support table, levels 76 to 90. Here rogue_swift_mastery only
  // appears at 76, 79, 82 and 85, and fury_mastery only at 78, 80, 82, 85 and 87.
  var passives = new (string SkillId, int AuthorLevel, int Rung, int Sp, int Price)[]
  {
      ("fighter_critical_dmg_mastery",76,81, 2670000, 500000),
      ("light_armor_mastery", 76, 32, 2670000, 333000),
      ("rogue_evasion",       76, 11, 2670000, 333000),
      ("rogue_swift_mastery", 76,  3, 2670000, 333000),
      ("weapon_mastery",      76, 48, 2670000, 500000),
      ("fighter_critical_dmg_mastery",77, 82, 3640000, 500000),
      ("light_armor_mastery", 77, 33, 3640000, 1000000),
      ("weapon_mastery",      77, 51, 3640000, 500000),
      ("fighter_critical_dmg_mastery",78, 83, 4530000, 333000),
      ("fury_mastery",        78,  6, 4530000, 333000),
      ("light_armor_mastery", 78, 34, 4530000, 500000),
      ("rogue_evasion",       78, 12, 4530000, 500000),
      ("weapon_mastery",      78, 53, 4530000, 333000),
      ("fighter_critical_dmg_mastery",79, 84, 24400000, 500000),
      ("light_armor_mastery", 79, 36, 24400000, 500000),
      ("rogue_swift_mastery", 79,  4, 24400000, 500000),
      ("weapon_mastery",      79, 55, 24400000, 500000),
      ("fighter_critical_dmg_mastery",80, 85, 0, 1700000),
      ("fury_mastery",        80,  7, 0, 1700000),
      ("light_armor_mastery", 80, 37, 0, 2500000),
      ("rogue_evasion",       80, 13, 0, 2500000),
      ("weapon_mastery",      80, 58, 0, 1700000),
      ("fighter_critical_dmg_mastery",81, 86, 0, 3800000),
      ("light_armor_mastery", 81, 38, 0, 7500000),
      ("weapon_mastery",      81, 62, 0, 3800000),
      ("fighter_critical_dmg_mastery",82, 87, 0, 3300000),
      ("fury_mastery",        82,  8, 0, 3300000),
      ("light_armor_mastery", 82, 39, 0, 3300000),
      ("rogue_evasion",       82, 14, 0, 3300000),
      ("rogue_swift_mastery", 82,  5, 0, 3300000),
      ("weapon_mastery",      82, 64, 0, 3300000),
      ("fighter_critical_dmg_mastery",83, 88, 0, 7500000),
      ("light_armor_mastery", 83, 41, 0, 15000000),
      ("weapon_mastery",      83, 66, 0, 7500000),
      ("fighter_critical_dmg_mastery",84, 89, 0, 15000000),
      ("light_armor_mastery", 84, 42, 0, 30000000),
      ("weapon_mastery",      84, 70, 0, 15000000),
      ("fighter_critical_dmg_mastery",85, 90, 0, 16700000),
      ("fury_mastery",        85,  9, 0, 16700000),
      ("light_armor_mastery", 85, 43, 0, 16700000),
      ("rogue_evasion",       85, 15, 0, 16700000),
      ("rogue_swift_mastery", 85,  6, 0, 16700000),
      ("weapon_mastery",      85, 72, 0, 16700000),
      ("fighter_critical_dmg_mastery",86, 91, 0, 37500000),
      ("light_armor_mastery", 86, 44, 0, 75000000),
      ("weapon_mastery",      86, 73, 0, 37500000),
      ("fighter_critical_dmg_mastery",87, 92, 0, 33300000),
      ("fury_mastery",        87, 10, 0, 33300000),
      ("light_armor_mastery", 87, 45, 0, 100000000),
      ("weapon_mastery",      87, 76, 0, 33300000),
      ("fighter_critical_dmg_mastery",88, 93, 0, 50000000),
      ("light_armor_mastery", 88, 46, 0, 100000000),
      ("weapon_mastery",      88, 77, 0, 50000000),
      ("fighter_critical_dmg_mastery",89, 94, 0, 50000000),
      ("light_armor_mastery", 89, 47, 0, 100000000),
      ("weapon_mastery",      89, 80, 0, 50000000),
      ("fighter_critical_dmg_mastery",90, 95, 0, 50000000),
      ("light_armor_mastery", 90, 48, 0, 100000000),
      ("weapon_mastery",      90, 81, 0, 50000000),
  };
  // Item1 is the first discipline Disciplines.Of returns for the Rogue archetype of each race. The
  // archer method registers against the second one.
  foreach (var race in FourthRaces)
   ClassSkills.RegisterFourth(race, Disciplines.Of(race, Archetype.Rogue).Item1, passives.Select(e => new ClassSkill(e.SkillId, e.AuthorLevel, e.Rung, e.Sp, e.Price)).ToArray());

  // Three magic_resistance rungs at levels 80, 85 and 90, all with Sp 0.
  var passivesExtra = new (string SkillId, int AuthorLevel, int Rung, int Sp, int Price)[]
  {
   ("magic_resistance",80, 1, 0, 5000000),
   ("magic_resistance",85, 2, 0, 50000000),
   ("magic_resistance",90, 3, 0, 100000000),
  };
  // Registered only for Human, as a second RegisterFourth call for the same race and discipline
  // that already received the shared table above.
  foreach (var race in new[] { Race.Human })
   ClassSkills.RegisterFourth(race, Disciplines.Of(race, Archetype.Rogue).Item1, passivesExtra.Select(e => new ClassSkill(e.SkillId, e.AuthorLevel, e.Rung, e.Sp, e.Price)).ToArray());
 }

 /// <summary>All 4th-class passive skills.</summary>
 private static void PassivesArcher4th()
 {
  // Same layout as the dual-blade table but with bow_mastery. The fighter_critical_dmg_mastery
  // rungs here start at 49 rather than 81.
  var passives = new (string SkillId, int AuthorLevel, int Rung, int Sp, int Price)[]
  {
   ("bow_mastery",76, 21, 2240000, 500000),
   ("fighter_critical_dmg_mastery",76, 49, 2240000, 500000),
   ("light_armor_mastery", 76, 32, 2240000, 333000),
   ("rogue_evasion",  76,  9, 2240000, 333000),
   ("rogue_swift_mastery", 76,  3, 2240000, 333000),
   ("bow_mastery",77, 22, 3120000, 500000),
   ("fighter_critical_dmg_mastery",77, 51, 3120000, 500000),
   ("light_armor_mastery", 77, 33, 3120000, 1000000),
   ("bow_mastery",78, 23, 4330000, 500000),
   ("fighter_critical_dmg_mastery",78, 53, 4330000, 500000),
   ("light_armor_mastery", 78, 34, 4330000, 500000),
   ("rogue_evasion",  78, 10, 4330000, 500000),
   ("bow_mastery",79, 24, 21600000, 500000),
   ("fighter_critical_dmg_mastery",79, 55, 21600000, 500000),
   ("light_armor_mastery", 79, 36, 21600000, 500000),
   ("rogue_swift_mastery", 79,  4, 21600000, 500000),
   ("bow_mastery",80, 25, 0, 2500000),
   ("fighter_critical_dmg_mastery",80, 58, 0, 2500000),
   ("light_armor_mastery", 80, 37, 0, 2500000),
   ("rogue_evasion",  80, 11, 0, 2500000),
   ("bow_mastery",81, 26, 0, 3800000),
   ("fighter_critical_dmg_mastery",81, 60, 0, 3800000),
   ("light_armor_mastery", 81, 38, 0, 7500000),
   ("bow_mastery",82, 27, 0, 5000000),
   ("fighter_critical_dmg_mastery",82, 63, 0, 5000000),
   ("light_armor_mastery", 82, 39, 0, 3300000),
   ("rogue_evasion",  82, 12, 0, 3300000),
   ("rogue_swift_mastery", 82,  5, 0, 3300000),
   ("bow_mastery",83, 28, 0, 7500000),
   ("fighter_critical_dmg_mastery",83, 67, 0, 7500000),
   ("light_armor_mastery", 83, 41, 0, 15000000),
   ("bow_mastery",84, 29, 0, 15000000),
   ("fighter_critical_dmg_mastery",84, 69, 0, 15000000),
   ("light_armor_mastery", 84, 42, 0, 30000000),
   ("bow_mastery",85, 30, 0, 25000000),
   ("fighter_critical_dmg_mastery",85, 72, 0, 25000000),
   ("light_armor_mastery", 85, 43, 0, 16700000),
   ("rogue_evasion",  85, 13, 0, 16700000),
   ("rogue_swift_mastery", 85,  6, 0, 16700000),
   ("bow_mastery",86, 31, 0, 37500000),
   ("fighter_critical_dmg_mastery",86, 74, 0, 37500000),
   ("light_armor_mastery", 86, 44, 0, 75000000),
   ("bow_mastery",87, 32, 0, 50000000),
   ("fighter_critical_dmg_mastery",87, 75, 0, 50000000),
   ("light_armor_mastery", 87, 45, 0, 100000000),
   ("bow_mastery",88, 33, 0, 50000000),
   ("fighter_critical_dmg_mastery",88, 76, 0, 50000000),
   ("light_armor_mastery", 88, 46, 0, 100000000),
   ("bow_mastery",89, 34, 0, 50000000),
   ("fighter_critical_dmg_mastery",89, 77, 0, 50000000),
   ("light_armor_mastery", 89, 47, 0, 100000000),
   ("bow_mastery",90, 35, 0, 50000000),
   ("fighter_critical_dmg_mastery",90, 78, 0, 50000000),
   ("light_armor_mastery", 90, 48, 0, 100000000),
  };
  // The Rogue archetype is resolved per race; only the second discipline of the pair is used.
  foreach (var race in FourthRaces)
  {
   (var first, var second) = Disciplines.Of(race, Archetype.Rogue);
   // second is nullable. The ! only silences the compiler, and .Value throws
   // InvalidOperationException when it is null, so every race in Races must have a second Rogue
   // discipline.
   ClassSkills.RegisterFourth(race, second!.Value, passives.Select(e => new ClassSkill(e.SkillId, e.AuthorLevel, e.Rung, e.Sp, e.Price)).ToArray());
  }
 }

 /// <summary>
 /// Gives the same fixed kit to three assassin disciplines and one flare skill to three tracker
 /// disciplines, for all three races.
 /// </summary>
 private static void RegisterHideKit()
 {
  // These disciplines get prowl at 40, lure at 52, 62 and 74 as rungs 1 to 3, and vanish at 60.
  // The order in the call is not sorted by level.
  var assassin = new[] { Discipline.Nullblade, Discipline.Venomweaver, Discipline.Phantom };
  // Each of these gets only signal_flare, rung 1 at level 60.
  var tracker = new[] { Discipline.Sharpshooter, Discipline.Hunter, Discipline.Trapper };
  foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
  {
   // Each call builds new ClassSkill objects, so no instance is shared between disciplines or
   // races.
   foreach (var d in assassin)
    ClassSkills.RegisterThird(race, d, new ClassSkill("prowl", 40, 1), new ClassSkill("lure", 52, 1), new ClassSkill("lure", 62, 2), new ClassSkill("lure", 74, 3), new ClassSkill("vanish", 60, 1));
   foreach (var d in tracker)
    ClassSkills.RegisterThird(race, d, new ClassSkill("signal_flare", 60, 1));
  }
 }

 /// <summary>
 /// Builds the Bulwark third-class list per race from a common core plus race-specific ladders,
 /// then registers it in one call.
 /// </summary>
 private static void RegisterBulwark()
 {
  // Gives rungs firstRung, firstRung+1 and so on along the level array; for example, levels {40,
  // 43} with firstRung 3 yield rungs 3 and 4.
  static IEnumerable<ClassSkill> Ladder(string id, int[] levels, int firstRung) =>
   levels.Select((l, i) => new ClassSkill(id, l, firstRung + i));
  // Fifteen levels, from 40 to 74, so a full ladder over them has fifteen rungs.
  var levels = new[] { 40, 43, 46, 49, 52, 55, 58, 60, 62, 64, 66, 68, 70, 72, 74 };
  // Each race iteration starts a new list, so race-only skills never leak into another race's
  // registration.
  foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
  {
   var skills = new List<ClassSkill>();
   // Only the first five levels (40, 43, 46, 49, 52) are used, as rungs 3 to 7.
   skills.AddRange(Ladder("tank_shield_mastery", levels.Take(5).ToArray(), 3));
   // stay covers all fifteen levels as rungs 1 to 15.
   skills.AddRange(Ladder("stay", levels, 1));
   // The levels come from SkillCatalog, and the rungs count up from 5.
   skills.AddRange(Ladder("shield_shock", SkillCatalog.TankShieldShockLevels, 5));
   // Single fixed entries follow: one defensive_wall rung and one reinforcement rung, then
   // three-rung ladders written out by hand.
   skills.Add(new("defensive_wall", 46, 2));
   skills.Add(new("tank_shield_reinforcement", 60, 1));
   skills.Add(new("final_defense", 40, 1));
   skills.Add(new("final_defense", 52, 2));
   skills.Add(new("final_defense", 60, 3));
   skills.Add(new("tank_aggravated_state", 52, 1));
   skills.Add(new("tank_aggravated_state", 60, 2));
   skills.Add(new("tank_aggravated_state", 68, 3));
   // Elf gets charm as rungs 5 to 19 plus freeze as rungs 1 to 15 in place of provoke. Human and
   // Demon get provoke as rungs 5 to 19.
   if (race == Race.Elf) { skills.AddRange(Ladder("charm", levels, 5)); skills.AddRange(Ladder("freeze", levels, 1)); }
   else skills.AddRange(Ladder("provoke", levels, 5));
   // Human alone adds mass_provoke, rungs 1 to 15.
   if (race == Race.Human) skills.AddRange(Ladder("mass_provoke", levels, 1));
   // Demon alone adds intimidate, rungs 1 to 15.
   if (race == Race.Demon) skills.AddRange(Ladder("intimidate", levels, 1));
   // Demon takes the power variant of shield smash; Human and Elf take the rate variant. Both have
   // fifteen rungs.
   skills.AddRange(Ladder(race == Race.Demon ? "shield_smash_power" : "shield_smash_rate", levels, 1));
   // The whole per-race list goes in a single RegisterThird call for Bulwark.
   ClassSkills.RegisterThird(race, Discipline.Bulwark, skills.ToArray());
  }
 }

 /// <summary>
 /// Adds whisp ladders to Bulwark per race, two skills per race, each with eight rungs, plus a
 /// shared mastery skill.
 /// </summary>
 private static void RegisterWhisps()
 {
  // Unlike the Bulwark helper, rungs always start at 1, so the eight levels become rungs 1 to 8.
  static IEnumerable<ClassSkill> Ladder(string id, int[] levels) => levels.Select((lvl, i) => new ClassSkill(id, lvl, i + 1));
  // Eight levels, from 40 to 74, for each race's first whisp skill.
  var firstWhispLevels = new[] { 40, 46, 52, 58, 62, 66, 70, 74 };
  // Eight levels, from 43 to 74, for each race's second whisp skill. Both arrays end at 74, so
  // each race has two whisp rung 8 entries at that level.
  var secondWhispLevels = new[] { 43, 49, 55, 60, 64, 68, 72, 74 };
  // Human pairs taunting with binding; the two ladders are concatenated into one array for a
  // single call.
  ClassSkills.RegisterThird(Race.Human, Discipline.Bulwark, Ladder("taunting_whisp", firstWhispLevels).Concat(Ladder("binding_whisp", secondWhispLevels)).ToArray());
  // Elf pairs charming with healing.
  ClassSkills.RegisterThird(Race.Elf, Discipline.Bulwark, Ladder("charming_whisp", firstWhispLevels).Concat(Ladder("healing_whisp", secondWhispLevels)).ToArray());
  // Demon pairs armor breaking with weapon breaking.
  ClassSkills.RegisterThird(Race.Demon, Discipline.Bulwark, Ladder("armor_breaking_whisp", firstWhispLevels).Concat(Ladder("weapon_breaking_whisp", secondWhispLevels)).ToArray());
  // Whisp mastery at Lv.60, granted to all three races.
  foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
   ClassSkills.RegisterThird(race, Discipline.Bulwark, new ClassSkill("whisp_mastery", 60, 1));
 }

 private static void RegisterPreservation()
 {
  foreach (var race in new[] { Race.Human, Race.Elf, Race.Demon })
  {
  }
 }
}
