/*
 * Data for one ED_BusinessButtonRow, copied field by field in its SetData; a null RemainingTime
 * means no countdown, and a null ValueDescriptionIcon hides that icon.
 */
using System;
using UnityEngine;

public class ED_BusinessButtonRowItem : CellDataItem
{
  public int BusinessId { get; set; }
  public Sprite MainIcon { get; set; }
  public string ButtonName { get; set; }
  public string Description { get; set; }
  public int Value { get; set; }
  public string ValueDescription { get; set; }
  public Sprite ValueDescriptionIcon { get; set; }
  public string BottomBarMessage { get; set; }
  public DateTime? RemainingTime { get; set; }
  public ScreenName GoToScreen { get; set; }
  public ED_Screen Screen { get; set; }
  public string RemainingTimeDescription { get; set; }
}
