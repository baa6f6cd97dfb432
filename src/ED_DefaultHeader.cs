/*
 * Defines a header row data type with a description, and a cell view that copies that description
 * into its Text label whenever it is given data.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_DefaultHeaderItem : ED_CellHeader
{
    public string Description { get; set; }
}

public class ED_DefaultHeader : ED_CellView
{
    public Text Header;

    [HideInInspector]
    public ED_DefaultHeaderItem RowData;

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        RowData = data as ED_DefaultHeaderItem;
        Header.text = RowData.Description;
    }
}
