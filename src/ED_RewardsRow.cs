/*
 * Row view that copies a rewards item's icon, description, value and default value into its image
 * and text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_RewardsRow : ED_CellView
{
    #region Properties
    [HideInInspector]
    public ED_RewardsRowItem RowData;

    public Image Icon;
    public Text Description;
    public Text Value;
    public Text DefaultValue;
    #endregion

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        // Data of any other type makes RowData null, and the assignments below then throw.
        RowData = data as ED_RewardsRowItem;

        Icon.sprite = RowData.Icon;
        Description.text = RowData.Description;
        Value.text = RowData.Value;
        DefaultValue.text = RowData.DefaultValue;
    }
}
