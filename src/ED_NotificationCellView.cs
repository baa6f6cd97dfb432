/*
 * Shows one notification row in a recycled list. SetData copies an ED_NotificationItem into the
 * labels and image, and the view button opens the profile screen for that row's user.
 */
using BestHTTP;
using frame8.Logic.Misc.Visual.UI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class ED_NotificationCellView : ED_CellView
{
    [HideInInspector]
    public int UserId;

    public Text PlayerAlias;
    public Text Message;
    public Text NotificationDate;
    public Image ProfileImage;
    public Button ViewPlayerButton;

    private ED_NotificationItem RowData;
    private ED_Screen Screen;

    private void Awake()
    {
        ViewPlayerButton.onClick.AddListener(() =>
        {
            // The selected player id is set before the screen change so the profile screen reads
            // this row's user; Screen is whatever the last SetData call stored.
            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            Screen.GoToScreen(ScreenName.PlayerProfile, true);
        });
    }

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        RowData = data as ED_NotificationItem;

        UserId = RowData.UserId;
        PlayerAlias.text = RowData.Alias;
        Message.text = RowData.Message;
        NotificationDate.text = RowData.DateNotified;
        Screen = RowData.Screen;

        if (RowData.ProfileTexture != null)
        {
            // Builds a sprite over the whole texture with a centred pivot; when no texture is
            // given, the previously shown sprite stays.
            ProfileImage.sprite = Sprite.Create(
            RowData.ProfileTexture,
            new Rect(0, 0, RowData.ProfileTexture.width, RowData.ProfileTexture.height),
            new Vector2(0.5f, 0.5f));
        }
        
    }
}
