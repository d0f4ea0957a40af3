namespace Game.Shared { public record DropLookupItem(string ItemId, string Name, DropLookupRow[] Sources); }
