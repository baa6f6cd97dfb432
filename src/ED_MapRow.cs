/*
 * Shows one business location in a row: its name, owner alias, owner-since text, a map centred on
 * its coordinates and the owner's picture. SetData copies the item's values into fields that the
 * two button handlers registered in Awake read at click time, so the handlers act on the item the
 * view last received. One button selects the business and opens the world map, with the
 * coordinates and id added to the shared screen parameters. The other button selects the owner and
 * opens the player profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_MapRowItem : CellDataItem
{
    public int BusinessId { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string LocationName { get; set; }
    public int OwnerId { get; set; }
    public string Alias { get; set; }
    public string OwnerSince { get; set; }
    public ScreenStack ScreenData { get; set; }
    public Texture2D Texture { get; set; }
}

public class ED_MapRow : ED_CellView
{
   

    [HideInInspector]
    public int BusinessId;

    [HideInInspector]
    public ScreenStack ScreenData;

    [HideInInspector]
    public ED_MapRowItem RowData;

    [HideInInspector]
    public double Latitude;
    [HideInInspector]
    public double Longitude;


    public Text LocationName;

    [HideInInspector]
    public int OwnerId;

    public OnlineMaps Maps;

    public Text Alias;
    public Text OwnerSince;
    public Image ProfilePic;
    public Button ViewMapButton;
    public Button ViewOwnerButton;
    private void Awake()
    {
        ViewMapButton.onClick.AddListener(() =>
        {
            ScreenData.Params.Add("MapLat", Latitude.ToString());
            ScreenData.Params.Add("MapLong", Longitude.ToString());
            ScreenData.Params.Add("BusinessID", BusinessId.ToString());
            ED_GreedCityManager.SelectedBusiness.Id = BusinessId;

            ED_GreedCityManager.GoToScreen(ScreenName.WorldMap, ScreenData);

        });
        ViewOwnerButton.onClick.AddListener(() =>
        {
            // Alias and picture are read back from the row's UI, so they are whatever SetData last
            // displayed.
            ED_GreedCityManager.SelectedPlayer.Id = OwnerId;
            ED_GreedCityManager.SelectedPlayer.Alias = Alias.text;
            ED_GreedCityManager.SelectedPlayer.Thumbnail = ProfilePic.sprite;

            ED_GreedCityManager.GoToScreen(ScreenName.PlayerProfile, ScreenData);
        });
    }

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);
        RowData = data as ED_MapRowItem;
        BusinessId = RowData.BusinessId;
        Latitude = RowData.Latitude;
        Longitude = RowData.Longitude;
        // SetPosition takes longitude first, then latitude.
        Maps.SetPosition(Longitude, Latitude);
        LocationName.text = RowData.LocationName;
        Alias.text = RowData.Alias;
        OwnerSince.text = RowData.OwnerSince;
        OwnerId = RowData.OwnerId;

        if (RowData.Texture != null)
        {
            ProfilePic.sprite = Sprite.Create(RowData.Texture, new Rect(0.0f, 0.0f, RowData.Texture.width, RowData.Texture.height), new Vector2(0.5f, 0.5f));
        }
        // Both button handlers pass this screen data on to the screen they open.
        ScreenData = RowData.ScreenData;
    }
}
