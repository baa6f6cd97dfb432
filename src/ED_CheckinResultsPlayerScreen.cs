/*
 * Shows one player in a check-in results list. ED_CheckinResultsPlayerItem carries the row's data,
 * and ED_CheckinResultsPlayerRowView copies it into its texts and badge in SetData. Update keeps
 * polling the item until its profile texture has loaded, then shows it. A click copies the row's
 * id and alias into ED_GreedCityManager.SelectedPlayer and opens the player profile screen with
 * the row's ScreenData.
 */
using frame8.ScrollRectItemsAdapter.Util;
using SimpleFileBrowser;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Facebook.Unity;
using BestHTTP;

public class ED_CheckinResultsPlayerItem : ED_FacebookPlayerRow
{    
    public int UserId { get; set; }    
    public string Alias { get; set; }
    public int TotalCheckIns { get; set; }    
    public string LastCheckin { get; set; }
    public bool isVIP { get; set; }
    /// <summary>
    /// Screen stack handed to GoToScreen when the row's cell is clicked, so the profile screen
    /// knows where it was opened from.
    /// </summary>
    public ScreenStack ScreenData;
}

public class ED_CheckinResultsPlayerRowView : ED_CellView
{

    #region Screen Variables

    [HideInInspector]
    public int UserId;
    public Text Alias;
    public Text LastCheckin;
    public Text TotalCheckIns;

    public Image ProfileImage;

    public Image VIP;

    [HideInInspector]
    public Button ViewPlayerButton;

    [HideInInspector]
    public ED_CheckinResultsPlayerItem RowData;
    [HideInInspector]
    public ScreenStack ScreenData;
    #endregion

    void Awake()
    {
        // The button is looked up on the cell's own GameObject, and its listener is added once per
        // cell, not once per row shown.
        ViewPlayerButton = GetComponent<Button>();

        ViewPlayerButton.onClick.AddListener(() =>
        {            
            // Uses the id and alias stored in SetData, which belong to the row this cell shows at
            // the moment.
            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            ED_GreedCityManager.SelectedPlayer.Alias = Alias.text;
            ED_GreedCityManager.GoToScreen(ScreenName.PlayerProfile, ScreenData);
        });
    }

    public void Update()
    {
        // Creates the sprite once the texture has loaded: only while the image does not show it yet.
        if (RowData.ProfileTextureLoaded && (ProfileImage.sprite == null || ProfileImage.sprite.texture != RowData.ProfileTexture)) {
            // The sprite covers the whole texture and its pivot is the centre (0.5, 0.5).
            ProfileImage.sprite = Sprite.Create(RowData.ProfileTexture, new Rect(0, 0, RowData.ProfileTexture.width, RowData.ProfileTexture.height), new Vector2(0.5f, 0.5f));
        }
    }

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        // SetData expects an ED_CheckinResultsPlayerItem; every following line reads from it.
        RowData = data as ED_CheckinResultsPlayerItem;
        UserId = RowData.UserId;
        Alias.text = RowData.Alias;
        TotalCheckIns.text =RowData.TotalCheckIns.ToString();
        LastCheckin.text = RowData.LastCheckin;
        ScreenData = RowData.ScreenData;
        // The VIP badge is shown only when the row's isVIP is true.
        VIP.enabled = RowData.isVIP;
        
        // When the texture is not there yet, the sprite is left as it is, and Update sets it once
        // ProfileTextureLoaded turns true.
        if (RowData.ProfileTexture != null) {
            ProfileImage.sprite = Sprite.Create(RowData.ProfileTexture, new Rect(0, 0, RowData.ProfileTexture.width, RowData.ProfileTexture.height), new Vector2(0.5f, 0.5f));            
        }
    }
}
