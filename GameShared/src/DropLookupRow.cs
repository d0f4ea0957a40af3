namespace Game.Shared { public record DropLookupRow(string Mob, int MinLevel, int MaxLevel, string Rank, int RankOrder, string Where, float Chance, string ChanceText, string Note); }
