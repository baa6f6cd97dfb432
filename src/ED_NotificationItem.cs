/*
 * Carries one notification row's data for ED_NotificationCellView.SetData, including the screen it
 * navigates from.
 */
using UnityEngine;

public class ED_NotificationItem : CellDataItem
{
    public int UserId { get; set; }
    public string Alias { get; set; }
    public string ProfileURL { get; set; }
    public string Message { get; set; }
    public string DateNotified { get; set; }
    public Texture2D ProfileTexture { get; set; }
    public ED_Screen Screen { get; set; }
}
