/*
 * Holds a scroller's saved state: page and row counts, the cell data both as a list and in
 * serialised form, the top and bottom panel settings, the size, the scroll position and the
 * visible index range. It contains no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class ED_ScrollerScreenSaveInfo
{
    public int PageNumber { get; set; }
    public int NumRows { get; set; }

    public List<ED_ScrollCellDataItem> Data { get; set; }

    public string SerializedData { get; set; }

    public bool isTopPanelEnabled { get; set; }
    public float TopPanelHeight { get; set; }
    public bool isBottomPanelEnabled { get; set; }
    public float BottomPanelHeight { get; set; }

    public Vector2 ScrollerSize { get; set; }

    public float ScrollPos { get; set; }
    /// <summary>
    /// Index range and counters recorded alongside ScrollPos.
    /// </summary>
    public int TopIndex { get; set; }
    public int BottomIndex { get; set; }
    public int BottomHiddenCounter { get; set; }
    public float BottomHeight { get; set; }
    public float Height { get; set; }
    public int Rows { get; set; }
}
