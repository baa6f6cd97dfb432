/*
 * Holds a country's flag and label and shows them in a list cell; SetData casts the generic cell
 * data to ED_CountryRowItem and copies both values into the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_CountryRowItem : CellDataItem
{
    public Texture2D Flag { get; set; }
    public string Description { get; set; }
}

public class ED_CountryRow : ED_CellView
{
    [HideInInspector]
    public ED_CountryRowItem RowData;
    public Image Icon;
    public Text Description;
    
    public override void SetData(CellDataItem data)
    {
        base.SetData(data);
        RowData = data as ED_CountryRowItem;
        Description.text = RowData.Description;
        // Without a flag texture, the icon keeps its previous sprite.
        if (RowData.Flag != null)
            Icon.sprite = UnityEngine.Sprite.Create(RowData.Flag, new Rect(0, 0, RowData.Flag.width, RowData.Flag.height), new Vector2(0.5f, 0.5f));
    }
}
