/*
 * Base scroller cell that keeps the CellDataItem last passed to SetData; Create builds a bare
 * "Panel" GameObject with a red Image and the cell identifier "Row" for use without a prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class ED_CellView : EnhancedScrollerCellView
{
    protected CellDataItem _data;

    public virtual void SetData(CellDataItem data)
    {
        _data = data;
    }

    public static ED_CellView Create()
    {
        GameObject go = new GameObject("Panel");

        CanvasRenderer renderer = go.AddComponent<CanvasRenderer>();

        Image image = go.AddComponent<Image>();
        image.color = Color.red;

        ED_CellView panel = go.AddComponent<ED_CellView>();
        panel.cellIdentifier = "Row";

        return panel;
    }

}
