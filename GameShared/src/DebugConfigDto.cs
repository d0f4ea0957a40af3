namespace Game.Shared;

/// <summary>
/// Полный DTO Debug-конфига (~20 полей).
/// </summary>
public record DebugConfigDto(
    float ExpRate, float SpRate, float DropChanceRate, float GoldRate,
    int KarmaBase, float KarmaConsecGrowth, float KarmaLevelGrowth,
    int KarmaLossPerDeath, int KarmaLossPerMob,
    int IdleCapSeconds, int OfflineCapSeconds, int GraceSeconds,
    int TestSkillPower = 0, float TestSkillMod = 1, float RegenIntervalSeconds = 3,
    float ConRegenBase = 1.03f, int MobRegenDivisor = 30000, float MobRegenPctIdle = 0.05f,
    float FreeClassChange = 0, float FreeBuffs = 0, int FavorPerMinute = 40);
