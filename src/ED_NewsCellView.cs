/*
 * Displays one news feed entry (description, player alias, where-and-when text and profile image)
 * and routes its two buttons to other screens. SetData copies the entry's ids, type and screen
 * into fields that the button handlers from Awake read at click time. The business button's target
 * depends on Type: 1 opens a business, 2 a player profile, 4 a card, and the other listed values
 * do nothing. Update polls the entry each frame, so a profile texture that finishes loading after
 * SetData still replaces the sprite.
 */
using System;
using BestHTTP;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.ScrollRectItemsAdapter.FlowingExample;
using frame8.ScrollRectItemsAdapter.Util;
using UnityEngine;
using UnityEngine.UI;

public class ED_NewsCellItem : ED_ScrollProfileImageDataItem
{
    public int UserId { get; set; }
    public byte Type { get; set; }
    public long TypeId { get; set; }
    public string Description { get; set; }
    public string Alias { get; set; }
    public string WhenAndWhere { get; set; }
}

public class ED_NewsCellView : ED_ScrollCellView
{
    [HideInInspector]
    public int UserId;

    [HideInInspector]
    public long TypeId;

    [HideInInspector]
    public byte Type;

    public Text Description;

    public Text PlayerAlias;

    public Text WhereAndWhen;

    public Image ProfileImage;

    public Button ViewPlayerButton;

    public Button ViewBusinessButton;

    private ED_NewsCellItem RowData;

    private ED_Screen Screen;

    public override void Awake()
    {
        base.Awake();

        ViewPlayerButton.onClick.AddListener(() =>
        {
            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            ED_GreedCityManager.SelectedPlayer.Alias = PlayerAlias.text;
            // The profile opened here is the entry's author, chosen by UserId and not by TypeId.
            Screen.GoToScreen(ScreenName.PlayerProfile);
        });

        ViewBusinessButton.onClick.AddListener(() =>
        {
            switch (Type)
            {
                case 0://level up
                    break;
                case 1://business
                    // TypeId is a long and the selection ids are int; in the default unchecked
                    // context the cast keeps only the low 32 bits of a larger value.
                    ED_GreedCityManager.SelectedBusiness.Id = (int)TypeId;
                    Screen.GoToScreen(ScreenName.BusinessMain);
                    break;
                case 2://player
                    ED_GreedCityManager.SelectedPlayer.Id = (int)TypeId;
                    Screen.GoToScreen(ScreenName.PlayerProfile);
                    break;
                case 3://new map item
                    break;
                case 4://monster
                    ED_GreedCityManager.SelectedCardId = (int)TypeId;
                    Screen.GoToScreen(ScreenName.ViewCard);
                    break;
                case 5://custom
                    break;
            }

        });
    }

    /// <summary>
    /// While the loaded flag is set, a texture that arrives after SetData becomes the sprite, once:
    /// only while the image does not show it yet.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (RowData.ProfileTextureLoaded)
        {
            // Comparing the sprite's texture with the item's texture stops a new sprite being
            // built every frame once it is shown, and lets a recycled view pick up a different
            // item's texture.
            if (RowData.ProfileTexture != null && (ProfileImage.sprite == null || ProfileImage.sprite.texture != RowData.ProfileTexture))
            {
                ProfileImage.sprite = Sprite.Create(RowData.ProfileTexture, new Rect(0.0f, 0.0f, RowData.ProfileTexture.width, RowData.ProfileTexture.height), new Vector2(0.5f, 0.5f));
              
            }
        }
    }

    public override void SetData(ED_ScrollCellDataItem data)
    {
        base.SetData(data);
        RowData = data as ED_NewsCellItem;

        Description.text = RowData.Description;
        UserId = RowData.UserId;
        PlayerAlias.text = RowData.Alias;
        WhereAndWhen.text = RowData.WhenAndWhere;
        Screen = RowData.Screen;
        TypeId = RowData.TypeId;
        Type = RowData.Type;

        // Without a texture the previous sprite stays until Update sees the loaded one.
        if (RowData.ProfileTexture != null)
        {
            ProfileImage.sprite = Sprite.Create(RowData.ProfileTexture, new Rect(0.0f, 0.0f, RowData.ProfileTexture.width, RowData.ProfileTexture.height), new Vector2(0.5f, 0.5f));

        }
    }

}
