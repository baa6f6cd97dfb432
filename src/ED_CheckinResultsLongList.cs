/*
 * Keeps a flat list of cell data items for an EnhancedScroller and acts as its delegate, so the
 * scroller asks this list for the cell count, each cell's height and the view to show. Headers,
 * plain rows and player rows are appended with a height read from the matching prefab, and
 * ReloadScroller makes the scroller rebuild from the list. Awake must run before rows are added,
 * because it measures the prefabs and registers the delegate.
 */
using System;
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class ED_CheckinResultsLongList : MonoBehaviour, IEnhancedScrollerDelegate
{
    [Header("SCROLLER")]
    public EnhancedScroller Scroller;

    public ED_CellView HeaderPrefab;
    public ED_CellView RowPrefab;
    public ED_CellView PlayerRowPrefab;

    public SmallList<CellDataItem> Data = new SmallList<CellDataItem>();

    /// <summary>
    /// Fallback heights of 100 until Awake reads the real heights from the header and row prefabs.
    /// </summary>
    private int headerHeight = 100;
    private int rowHeight = 100;

    private void Awake()
    {
        headerHeight = (int)HeaderPrefab.GetComponent<RectTransform>().sizeDelta.y;
        rowHeight = (int)RowPrefab.GetComponent<RectTransform>().sizeDelta.y;

        Scroller.Delegate = this;
    }

    public void AddHeader(ED_CellHeader header)
    {
        header.CellSize = headerHeight;
        Data.Add(header);
    }

    /// <summary>
    /// Rows are appended only when Contains does not already find the item, while AddHeader appends
    /// without that check.
    /// </summary>
    public void AddRow(CellDataItem item)
    {
        item.CellSize = rowHeight;
        if (!Data.Contains(item)) Data.Add(item);
    }

    public void AddPlayerRow(ED_CellPlayerRow item)
    {
        item.CellSize = rowHeight;
        if (!Data.Contains(item)) Data.Add(item);
    }

    public void ReloadScroller()
    {
        Scroller.ReloadData();
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return Data.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return Data[dataIndex].CellSize;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The type checks run in this order, so an item gets the header prefab, the player row
        // prefab or the plain row prefab, and a null entry falls through to return no view. Each
        // branch also overwrites the item's CellSize with the height of the view actually handed
        // out.
        if (Data[dataIndex] is ED_CellHeader)
        {
            ED_CellView cellView = scroller.GetCellView(HeaderPrefab) as ED_CellView;
            Data[dataIndex].CellSize = (int)cellView.GetComponent<RectTransform>().sizeDelta.y;
            cellView.SetData(Data[dataIndex]);
            return cellView;
        }
        else if (Data[dataIndex] is ED_CellPlayerRow)
        {
            ED_CellView cellView = scroller.GetCellView(PlayerRowPrefab) as ED_CellView;
            Data[dataIndex].CellSize = (int)cellView.GetComponent<RectTransform>().sizeDelta.y;
            cellView.SetData(Data[dataIndex]);
            return cellView;
        }
        else if (Data[dataIndex] != null)
        {
            ED_CellView cellView = scroller.GetCellView(RowPrefab) as ED_CellView;
            Data[dataIndex].CellSize = (int)cellView.GetComponent<RectTransform>().sizeDelta.y;
            cellView.SetData(Data[dataIndex]);
            return cellView;
        }
        return null;
    }

    /// <summary>
    /// A value of -1 means no reload is pending. Any other value counts down once per LateUpdate:
    /// from 2 it goes to 1, then 0, and at 0 the scroller is reloaded twice and the counter drops
    /// to -1, which ends the countdown.
    /// </summary>
    private int _reloadScrollerFrameCountLeft = -1;
    private void LateUpdate()
    {
        if (_reloadScrollerFrameCountLeft == -1)
            return;
        if (_reloadScrollerFrameCountLeft < 1)
        {
            Scroller.ReloadData();
            Scroller.ReloadData();
        }
        --_reloadScrollerFrameCountLeft;
    }
}
