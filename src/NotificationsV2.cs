/*
 * Records one notification with its user id, alias, thumbnail, message, time, read flag, type and
 * transaction id.
 */
using System;

public class NotificationsV2
{
    public int UserId { get; set; }
    public string Alias { get; set; }
    public string Thumbnail { get; set; }
    public string Message { get; set; }
    public DateTime DateTime { get; set; }
    public bool hasRead { get; set; }
    public int TypeId { get; set; }
    public long TransactionId { get; set; }
}
