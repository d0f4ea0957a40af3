namespace Game.Shared { public record TitleColorOffer(string[] Colors); }
