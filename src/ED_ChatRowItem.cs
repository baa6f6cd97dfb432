/*
 * Data for one chat row: text, timestamp, ownership and delivery flags.
 */
using UnityEngine;

public class ED_ChatRowItem : ED_ScrollCellDataItem
{
    public string Message { get; set; }
    public string DateTime { get; set; }
    public bool isMine { get; set; }
    public bool Sent { get; set; }
    public bool Read { get; set; }
}
