/*
 * Shows a province name in a cell by casting the bound item and copying its Province text into the
 * label.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ED_ProvincesRow : ED_CellView
{
    [HideInInspector] public ED_ProvincesRowItem RowData;
    public Text Province;

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);
        RowData = data as ED_ProvincesRowItem;
        Province.text = RowData.Province;
    }
}
