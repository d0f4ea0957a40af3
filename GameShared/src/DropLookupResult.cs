namespace Game.Shared { public record DropLookupResult(string Query, DropLookupItem[] Items, string Note = ""); }
