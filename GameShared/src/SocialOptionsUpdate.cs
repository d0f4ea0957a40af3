/*
 * Carries the player's social settings packed into one integer value.
 */
namespace Game.Shared;

public record SocialOptionsUpdate(int Options);
