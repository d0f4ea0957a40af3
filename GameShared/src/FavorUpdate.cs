namespace Game.Shared;

/// <summary>
/// Статус Charisma:
/// очки + рейтинги от стадии + рейт-блессинг (%-панель и таймер).
/// BlessingPaused — рейт-бафф на паузе;
/// панель показывает «на паузе».
/// </summary>
public record FavorUpdate(
    int Points, int Stage,
    float ExpRate, float SpRate, float GoldRate, float DropRate,
    int BlessingPercent = 0, float BlessingFillRate = 1,
    bool BlessingActive = false,
    long CharismaLifetime = 0, int CharismaCurrent = 0,
    int BlessingSecondsLeft = 0,
    bool BlessingPaused = false);
