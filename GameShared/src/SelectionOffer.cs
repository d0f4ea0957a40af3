using System;
namespace Game.Shared { public record SelectionOffer(Guid BoxInstanceId, string BoxName, SelectionOption[] Options, int PickCount); }
