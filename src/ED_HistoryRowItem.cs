/*
 * Holds the data one history row shows: who did what, its status, the day, date and time as text,
 * a value with its appendix, and an icon.
 */
using UnityEngine;

/// <summary>
/// One history event as ED_HistoryRow shows it.
/// </summary>
public class ED_HistoryRowItem : ED_ScrollCellDataItem
{
    public int UserId;
    public string Alias;
    public string Message;
    public string Status;
    public string DayOfWeek;
    public string DateString;
    public string TimeString;
    public string Value;
    public string ValueAppendix;
    public Sprite IconSprite;
    public ED_Screen Screen;
    public ED_HistoryType HistoryType;
}
