/*
 * Scroll row for one notification. SetData copies its item's sender, text, date, read state and
 * type. Unread rows get bold rich-text styling. The profile sprite is set from the item's texture,
 * either in SetData or later in Update. The view button opens either a chat or a profile for the
 * sender.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_NotificationRow : ED_ScrollCellView {

    [HideInInspector]
    public int UserId;
    public Text PlayerAlias;
    public Text Message;
    public Text NotificationDate;
    public Image ProfileImage;
    public Button ViewPlayerButton;


    ED_NotificationRowItem RowData;
    ED_Screen Screen;
    bool hasRead = false;

    int typeId;

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();

        // Leaves the current screen and selects the sender as the player. Type 9 then opens Chat,
        // and every other type opens PlayerProfile.
        ViewPlayerButton.onClick.AddListener(() => 
        {
            Screen.Leave();
            ED_GreedCityManager.SelectedPlayer.Id = UserId;

            if(typeId == 9)
                Screen.GoToScreen(ScreenName.Chat, true);
            else
                Screen.GoToScreen(ScreenName.PlayerProfile, true);

        });
    }

    /// <summary>
    /// Update reads RowData, so it relies on SetData having run first.
    /// </summary>
    public override void Update()
    {
        base.Update();

        // While ProfileTextureLoaded is true, a texture that arrives after SetData becomes the
        // sprite, once: only while the image does not show it yet.
        if(RowData.ProfileTextureLoaded)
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

        RowData = data as ED_NotificationRowItem;

        UserId = RowData.UserId;
        NotificationDate.text = RowData.DateNotified;
        Screen = RowData.Screen;
        hasRead = RowData.hasRead;
        typeId = RowData.TypeId;
        // Unread rows wrap the alias in bold and the message in bold with a light blue colour tag.
        // Read rows show plain text.
        if (hasRead)
        {
            PlayerAlias.text = RowData.Alias;
            Message.text = RowData.Message;
        }
        else
        {
            PlayerAlias.text = "<b>" + RowData.Alias + "</b>";
            Message.text = "<color=#9DD4FFFF><b>" + RowData.Message + "</b></color>";
        }

        if(RowData.ProfileTexture != null)
        {
            ProfileImage.sprite = Sprite.Create(RowData.ProfileTexture, new Rect(0, 0, RowData.ProfileTexture.width, RowData.ProfileTexture.height), new Vector2(0.5f, 0.5f));
        }
    }

}
