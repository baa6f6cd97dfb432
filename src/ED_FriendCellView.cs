/*
 * Shows a friend row and opens that player's profile. SetData copies the id, alias, message,
 * owning screen and an optional profile sprite from an ED_PlayerInfoItem. The button listener,
 * registered once in Awake, writes the row's player into the manager's SelectedPlayer before
 * switching to the profile screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_FriendCellView : ED_CellView
{
    [HideInInspector]
    public int UserId;

    public Text PlayerAlias;
    public Text FriendsSince;
    public Image ProfileImage;
    public Button ViewPlayerButton;

    private ED_PlayerInfoItem RowData;
    ED_Screen Screen;

    private void Awake()
    {
        // The listener reads UserId, PlayerAlias and Screen when clicked, so SetData must have run
        // first.
        ViewPlayerButton.onClick.AddListener(() =>
        {
            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            ED_GreedCityManager.SelectedPlayer.Alias = PlayerAlias.text;
            Screen.GoToScreen(ScreenName.PlayerProfile, true);            
        });
    }

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        RowData = data as ED_PlayerInfoItem;

        UserId = RowData.UserId;
        PlayerAlias.text = RowData.Alias;
        FriendsSince.text = RowData.Message;

        Screen = RowData.Screen;

        // The full texture is wrapped in a sprite with a centre pivot. Without a texture the
        // previous sprite stays.
        if (RowData.ProfileTexture != null)
            ProfileImage.sprite = Sprite.Create(RowData.ProfileTexture, new Rect(0.0f, 0.0f, RowData.ProfileTexture.width, RowData.ProfileTexture.height), new Vector2(0.5f, 0.5f));
    }
}
