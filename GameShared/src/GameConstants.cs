/*
 * Constants the client and server share: the steps the view and entity draw distances snap to, in
 * world units, shortest first.
 */
namespace Game.Shared;

public static class GameConstants
{
    /// <summary>Very low, Low, Normal (10000), High, Very high.</summary>
    public static readonly float[] WorldDistanceSteps = { 6000f, 8000f, 10000f, 14000f, 20000f };

    /// <summary>Very close, Close, Normal (4000), Far.</summary>
    public static readonly float[] EntityDistanceSteps = { 2000f, 3000f, 4000f, 6000f };
}

/// <summary>The game's time of day, read from the UTC clock so every client agrees without syncing.</summary>
public static class GameClock
{
    /// <summary>A game day lasts two real hours.</summary>
    public static readonly System.TimeSpan DayLength = System.TimeSpan.FromHours(2);

    /// <summary>The hour of the game day, 0 up to 24.</summary>
    public static double HourOfDay(System.DateTime utc) =>
        utc.Ticks % DayLength.Ticks * 24.0 / DayLength.Ticks;
}
