/*
 * Carries crafting status; omitted arguments default to zero, false, or a null TypeLevels array.
 */
namespace Game.Shared;

public record CraftingUpdate(bool IsCrafter, string[] KnownRecipes, int GenericPoints = 0, int[] TypeLevels = null, int FreePoints = 0, int Respecs = 0, int Slots = 0, bool AtMaster = false, bool AtAnvil = false);
