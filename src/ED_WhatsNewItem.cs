using UnityEngine.UI;

/// <summary>
/// One change-log entry of the What's New list.
/// </summary>
public class ED_WhatsNewItem : CellDataItem
{
    public string Description { get; set; }
}

/// <summary>
/// What's New row: shows the entry's description.
/// </summary>
public class ED_WhatsNewRow : ED_CellView
{
    public Text Description;

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);
        Description.text = ((ED_WhatsNewItem)data).Description;
    }
}
