namespace Game.Shared { public record SelectionOption(string ItemId, string Name); }
