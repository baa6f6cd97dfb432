/*
 * A cell view that only forwards its data to ED_CellView.
 */
using UnityEngine;

public class ED_CheckinAvailableCard : ED_CellView
{
    public override void SetData(CellDataItem data)
    {
        base.SetData(data);
    }
}
