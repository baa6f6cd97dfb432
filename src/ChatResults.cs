using System;
using System.Collections.Generic;

/// <summary>
/// One page of API/Chat with the selected player.
/// </summary>
public class ChatResults
{
    public string Alias { get; set; }
    public DateTime? LastSeen { get; set; }
    public bool isPlayerBlocked { get; set; }
    public List<ChatItem> ChatItems { get; set; } = new List<ChatItem>();
}

public class ChatItem
{
    public string Message { get; set; }
    public DateTime DateTime { get; set; }
    public bool isMyChat { get; set; }
    public bool hasSent { get; set; }
    public bool hasViewed { get; set; }
}

/// <summary>
/// Body of POST API/Chat.
/// </summary>
public class ChatSubmit
{
    public string Message { get; set; }
    public int UserId { get; set; }
}

/// <summary>
/// Body of PUT API/ChatLock: Lock true blocks the player, false unblocks.
/// </summary>
public class UnblockChatPlayer
{
    public bool Lock { get; set; }
    public int UserId { get; set; }
}
