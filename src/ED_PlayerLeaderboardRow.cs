/*
 * Shows one leaderboard entry in a scroll cell. SetData copies the item's fields into the text
 * widgets and keeps its user id and screen, which the button's click handler later uses to pick
 * the selected player and open the profile screen. A profile sprite is built in SetData when the
 * texture is already there, and Update builds it later otherwise.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ED_PlayerLeaderboardRow : ED_ScrollCellView
{
    private ED_PlayerLeaderboardRowItem RowData;
    public Text Alias;
    public Text Description;
    public Text Rank;
    public Text TotalWorth;
    public Text Type;
    public Text Trophy;
    public Button Button;
    private int userId;
    private ED_Screen screen;
    public Image ProfileImage;

    public override void Awake()
    {
        base.Awake();
        // Reads userId and screen when clicked rather than when registered, so a reused cell opens
        // the profile of whatever item SetData bound last.
        Button.onClick.AddListener(() =>
        {
            ED_GreedCityManager.SelectedPlayer.Id = userId;
            screen.GoToScreen(ScreenName.PlayerProfile, true);
        });
    }

    public override void Update()
    {
        base.Update();
        // Covers a profile texture that arrives after SetData has already run, once: only while the
        // image does not show it yet.
        if (RowData.ProfileTextureLoaded)
        {
            if(RowData.ProfileTexture != null && (ProfileImage.sprite == null || ProfileImage.sprite.texture != RowData.ProfileTexture))
            {
                ProfileImage.sprite = Sprite.Create(RowData.ProfileTexture, new Rect(0, 0, RowData.ProfileTexture.width, RowData.ProfileTexture.height), new Vector2(0.5f, 0.5f));
            }
        }
    }

    public override void SetData(ED_ScrollCellDataItem data)
    {
        base.SetData(data);
        RowData = data as ED_PlayerLeaderboardRowItem;
        Alias.text = RowData.Alias;
        Description.text = RowData.Description;
        // A rank of 5 shows as "#5".
        Rank.text = string.Format("#{0}", RowData.Rank);
        TotalWorth.text = RowData.TotalWorth.ToString();
        Type.text = RowData.Type;
        userId = RowData.UserId;
        screen = RowData.Screen;

        // Trophy text is optional, so rows without that widget skip it.
        if (Trophy != null)
        Trophy.text = RowData.Trophy;

        if (RowData.ProfileTexture != null)
        {
            // The sprite spans the whole texture, so a 128x128 texture gives Rect(0, 0, 128, 128),
            // with a centred pivot.
            ProfileImage.sprite = Sprite.Create(RowData.ProfileTexture, new Rect(0, 0, RowData.ProfileTexture.width, RowData.ProfileTexture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
