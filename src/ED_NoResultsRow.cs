/*
 * Shows a no-results item's description; SetData expects an ED_NoResultsItem, since other data
 * leaves RowData null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_NoResultsRow : ED_ScrollCellView
{
    public Text Description;

    ED_NoResultsItem RowData;

    public override void SetData(ED_ScrollCellDataItem data)
    {
        base.SetData(data);

        RowData = data as ED_NoResultsItem;

        Description.text = RowData.Description;
    }
}
