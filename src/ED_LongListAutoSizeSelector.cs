/*
 * Feeds an ED_EnhancedScroller with rows of varying height, where each CellDataItem names its own
 * prefab. Awake registers this object as the delegate. AddRow and RemoveRow edit Data, and
 * ReloadScroller makes the scroller query the delegate methods again.
 */
using System.Collections.Generic;
using UnityEngine;

using CallaRel;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class ED_LongListAutoSizeSelector : MonoBehaviour, IED_EnhancedScrollerDelegate
{
    [Header("SCROLLER")]
    public  ED_EnhancedScroller      Scroller;
    public  Transform                SpawnTransform;
    public  SmallList<CellDataItem>  Data = new SmallList<CellDataItem>();
    private int _reloadScrollerFrameCountLeft = -1;

    private void Awake() { Scroller.Delegate = this; }
    #region SCROLLER
    /// <summary>
    /// A duplicate item is ignored.
    /// </summary>
    public void AddRow(CellDataItem item)     {  if (!Data.Contains(item)) Data.Add(item); }
    public void RemoveRow(CellDataItem item)  {  if (Data.Contains(item)) Data.Remove(item); }
    public void ReloadScroller() { Scroller.ReloadData(); }

    public int GetNumberOfCells(ED_EnhancedScroller scroller) { return Data.Count; }

    public float GetCellViewSize(ED_EnhancedScroller scroller, int dataIndex)
    {
        // Height is measured on a throwaway instance that is filled and then laid out by a forced
        // canvas pass. The height is truncated, so 87.6 becomes 87, before the instance is
        // destroyed.
        ED_CellView CellView = Instantiate(Data[dataIndex].Prefab);
        CellView.transform.SetParent(SpawnTransform, false);
        CellView.SetData(Data[dataIndex]);
        RectTransform rectTransform = CellView.GetComponent<RectTransform>();
        Canvas.ForceUpdateCanvases();
        Data[dataIndex].CellSize = (int)rectTransform.rect.height;
        Destroy(CellView.gameObject);
        return Data[dataIndex].CellSize;
    }

    public EnhancedScrollerCellView GetCellView(ED_EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        CellDataItem item = Data[dataIndex];

        ED_CellView cellView = scroller.GetCellView(item.Prefab) as ED_CellView;
        cellView.SetData(item);

        return cellView;
    }
    #endregion

    private void LateUpdate()
    {
        // -1 means no reload is pending. A value N reloads on the (N+1)th LateUpdate, and the
        // counter then returns to -1.
        if (_reloadScrollerFrameCountLeft == -1) return;

        if (_reloadScrollerFrameCountLeft < 1)
        {
            Scroller.ReloadData();
            Scroller.ReloadData();
        }
        _reloadScrollerFrameCountLeft--;
    }
}
