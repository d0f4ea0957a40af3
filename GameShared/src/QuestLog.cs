/*
 * Carries a player's quest log as active summaries, completed quest strings and detailed entries.
 */
namespace Game.Shared;

public record QuestLog(QuestSummary[] Active, string[] Completed, QuestEntry[] Entries);
