/*
 * Reward runes: each channel (exp, sp, expsp, drop, gold) boosts one reward rate, and its rune items
 * are named by the percent they add.
 */
namespace Game.Shared;

public static class RewardRunes
{
    /// <summary>One reward channel's runes.</summary>
    public sealed record Channel(string Key)
    {
        /// <summary>The rune item adding this percent, such as "rune_expsp_50".</summary>
        public string ItemId(int percent) => $"rune_{Key}_{percent}";
    }

    public static Channel ChannelOf(string key) => new(key);
}
