/*
 * Data for one notification row: sender, text, date, read state, type and transaction id, plus the
 * inherited profile image fields.
 */
using UnityEngine;

public class ED_NotificationRowItem : ED_ScrollProfileImageDataItem
{
    public int UserId { get; set; }
    public string Alias { get; set; }
    public string Message { get; set; }
    public string DateNotified { get; set; }
    public bool hasRead { get; set; }
    public int TypeId {
        get; set;
    }
    public long TransactionId { get; set; }
}
