namespace Game.Shared;

// ---------------------------------------------------------------------------
// Chat
// ---------------------------------------------------------------------------

/// <summary>
/// One chat line, broadcast over <see cref="ServerMessage.Chat"/>. <paramref name="Channel"/>
/// tells the client which chat box to append it to; <paramref name="From"/> is the
/// sender's name. <paramref name="To"/> is set only on
/// <see cref="ChatChannel.Whisper"/> lines (the recipient's name).
/// </summary>
public record ChatMessage(string From, string Text, ChatChannel Channel,
    string? To = null);
