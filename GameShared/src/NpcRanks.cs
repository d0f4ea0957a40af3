/*
 * Gives each NPC a rank from its role, and from its id prefix for quest givers, and maps that rank
 * to a level band, a combat archetype and a level. LevelOf chains RankOf and Band, then picks a
 * level from a hash of the id, so the same id always gets the same level.
 */
namespace Game.Shared;

/// <summary>Derived rank + level bands for NPCs. A def's explicit Level wins.</summary>
public static class NpcRanks
{
    /// <summary>Per-rank level band (min, max).</summary>
    public static (int Min, int Max) Band(NpcRank rank) => rank switch
    {
        NpcRank.Commoner => (10, 15),
        NpcRank.Artisan => (20, 30),
        NpcRank.Master => (50, 60),
        NpcRank.Knight => (50, 60),
        NpcRank.Archmage => (90, 90),
        _ => (1, 1),
    };

    /// <summary>Rank by role. QuestGiver splits by id prefix (hunter_ → Knight, recipe_ →
    /// Master, else → Archmage).</summary>
    public static NpcRank RankOf(NpcDef npc) => npc.Role switch
    {
        NpcRole.Anvil => NpcRank.Object,
        NpcRole.Teleporter => NpcRank.Archmage,
        NpcRole.ClassChange => NpcRank.Knight,
        NpcRole.SkillReset => NpcRank.Master,
        NpcRole.Buffer => NpcRank.Master,
        NpcRole.CraftMaster => NpcRank.Artisan,
        NpcRole.QuestGiver => npc.Id.StartsWith("hunter_") ? NpcRank.Knight
            : npc.Id.StartsWith("recipe_") ? NpcRank.Master
            : NpcRank.Archmage,
        _ => NpcRank.Commoner,
    };

    /// <summary>Ticket combat archetype: Mage if a master-rank quest giver or a combat role
    /// (skill-reset, buffer, class-change); otherwise Fighter.</summary>
    public static BaseClass ArchetypeOf(NpcDef npc)
    {
        // Quest givers follow their rank: only the recipe_ prefix gives Master and so Mage, and
        // hunter_ and other ids give Fighter.
        if (npc.Role == NpcRole.QuestGiver) return RankOf(npc) == NpcRank.Master ? BaseClass.Mage : BaseClass.Fighter;
        return npc.Role switch
        {
            NpcRole.SkillReset or NpcRole.Buffer or NpcRole.ClassChange => BaseClass.Mage,
            _ => BaseClass.Fighter,
        };
    }

    /// <summary>The def's explicit Level if set, otherwise a per-id level within the rank's band.</summary>
    public static int LevelOf(NpcDef npc)
    {
        // Only a positive Level overrides, so zero or negative values fall through to the derived
        // band.
        if (npc.Level > 0) return npc.Level;
        // Object rank, such as an Anvil, hits the default band (1, 1), so it is always level 1.
        var (min, max) = Band(RankOf(npc));
        // deterministic per-id spread (FNV-1a over the id chars)
        var h = 2166136261u;
        // The multiply wraps modulo 2^32, since uint arithmetic is unchecked by default.
        foreach (var c in npc.Id) h = (h ^ c) * 16777619u;
        // For Artisan (20, 30) the width is 11, so h % 11 gives 0 to 10 and a level of 20 to 30;
        // for Archmage the width is 1, so the result is always 90.
        return min + (int)(h % (uint)(max - min + 1));
    }
}
