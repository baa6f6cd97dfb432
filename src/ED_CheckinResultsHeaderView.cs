/*
 * Header cell view whose SetData copies the two strings of an ED_CheckinResultsHeaderItem into its
 * Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_CheckinResultsHeaderView : ED_CellView
{
  public Text Description;
  public Text HeaderTypeDescription;
  [HideInInspector]
  public ED_CheckinResultsHeaderItem RowData;

  public override void SetData(CellDataItem data)
  {
    base.SetData(data);
    RowData = data as ED_CheckinResultsHeaderItem;
    Description.text = RowData.Description;
    HeaderTypeDescription.text = RowData.HeaderTypeDescription;
  }
}
