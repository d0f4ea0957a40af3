/*
 * The names of the hub messages the server sends a client; each carries one shared record.
 */
namespace Game.Shared;

public static class ServerMessage
{
    /// <summary>The id of the client's own character (a Guid).</summary>
    public const string SelfId = "SelfId";
    /// <summary>One entity's state (EntityDto), sent when it appears and whenever it changes.</summary>
    public const string EntityState = "EntityState";
    /// <summary>An entity left the client's view (its Guid).</summary>
    public const string EntityRemoved = "EntityRemoved";
    /// <summary>One combat-log line (CombatEvent).</summary>
    public const string Combat = "Combat";
    /// <summary>The client's progression (ProgressUpdate).</summary>
    public const string Progress = "Progress";
    /// <summary>The client's own character stats (CharacterStats).</summary>
    public const string Stats = "Stats";
    /// <summary>One chat line (ChatMessage).</summary>
    public const string Chat = "Chat";
    /// <summary>The owner's rune traps (TrapList).</summary>
    public const string TrapList = "TrapList";
    /// <summary>The summoned whisps in view (WhispList).</summary>
    public const string WhispList = "WhispList";
}
