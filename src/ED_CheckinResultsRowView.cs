/*
 * Row view that fills its description, credits text and icon from the ED_CheckinResultsRowItem
 * handed to SetData, after the base class has taken the data.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using paulstoolkit.iosiap;

public class ED_CheckinResultsRowView : ED_CellView
{
    public Text Description;
    public Text Credits;
    public Image Icon;

    [HideInInspector]
    public ED_CheckinResultsRowItem RowData;
    

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);
        RowData = data as ED_CheckinResultsRowItem;

        Description.text = RowData.Description;
        Credits.text = RowData.Credits;

        // A sprite covering the whole texture with a centred pivot is built on every call; with no
        // texture the icon keeps its previous sprite.
        if(RowData.IconTexture != null)
            Icon.sprite = Sprite.Create(RowData.IconTexture, new Rect(0.0f, 0.0f, RowData.IconTexture.width, RowData.IconTexture.height), new Vector2(0.5f, 0.5f));
        
    }

   
}
