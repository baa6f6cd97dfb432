/*
 * Holds the row data for a playable card and fills a reusable cell with it. Each SetData call
 * first destroys the item rows and play button that the previous call created. It then copies the
 * texts, tints the stars by card type and builds a sprite from the card texture. It adds one
 * prefab row per CardItem and finally appends a play button. Clicking the play button strips the
 * parenthesised suffix from the name and passes the card id and name to the business card screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardItem
{
    public Sprite Icon { get; set; }
    public string Description { get; set; }
}

public class ED_AvailableCardItem : CellDataItem
{
    public string CardName { get; set; }
    public string CardDescription { get; set; }

    public string TimeInPlay { get; set; }

    public Sprite Stars { get; set; }
    public Texture2D CardTexture { get; set; }

    [HideInInspector]
    public int CardId;
    public byte TypeId { get; set; }

    public List<CardItem> CardItems { get; set; }

    public ED_BusinessCardScreen BusinessCardScreen { get; set; }
}

public class ED_AvailableCard : ED_CellView
{
    private ED_AvailableCardItem RowData;

    public Text CardName;
    public Text CardDescription;
    public Text TimeInPlay;
    public Image CardImage;    
    public Image StarsImage;

    private byte cardTypeId;
    private int cardId;

    private List<CardItem> cardItems;
    public Transform CardItemsPanel;
    public ED_CardItem CardItemPrefab;

    public Transform PlayCardButtonPrefab;
    private ED_BusinessCardScreen businessCardScreen;
    private Transform playButton;

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        // SetData can run again on the same cell, so the rows and button created last time are
        // removed first.
        ED_CardItem[] currentItems = CardItemsPanel.GetComponentsInChildren<ED_CardItem>();
        // Found by the name Unity gives an instantiated copy of a prefab called PlayCardButton.
        Transform playButton = CardItemsPanel.Find("PlayCardButton(Clone)");

        if (playButton != null)
            Destroy(playButton.gameObject);

        for (int i = 0; i < currentItems.Length; i++)
        {
            Destroy(currentItems[i].gameObject);
        }        

        RowData = data as ED_AvailableCardItem;

        CardName.text = RowData.CardName;
        CardDescription.text = RowData.CardDescription;
        businessCardScreen = RowData.BusinessCardScreen;
        TimeInPlay.text = RowData.TimeInPlay;

        cardTypeId = RowData.TypeId;
        cardId = RowData.CardId;

        if (RowData.Stars != null)
            StarsImage.sprite = RowData.Stars;

        // Only type ids 1–3 set a tint. Any other id keeps the colour left from the cell's
        // previous data.
        switch (cardTypeId)
        {
            case 1:
                StarsImage.color = new Color(0.6f, 0, 0, 1);
                break;
            case 2:
                StarsImage.color = new Color(0.0f, 0.3529412f, 0.6f, 1f);
                break;
            case 3:
                StarsImage.color = new Color(0.0f, 0.3529412f, 0.0f, 1f);
                break;
        }

        // The whole texture becomes the sprite, with a centre pivot.
        if (RowData.CardTexture != null)
            CardImage.sprite = Sprite.Create(RowData.CardTexture, new Rect(0.0f, 0.0f, RowData.CardTexture.width, RowData.CardTexture.height), new Vector2(0.5f, 0.5f));

        cardItems = RowData.CardItems;

        // CardItems must be non-null. Rows are added in list order, before the play button.
        for (int i = 0; i < cardItems.Count; i++)
        {
            ED_CardItem item = Instantiate(CardItemPrefab);
            item.Description.text = cardItems[i].Description;
            item.Icon.sprite = cardItems[i].Icon;

            item.transform.SetParent(CardItemsPanel, false);
        }

        playButton = Instantiate(PlayCardButtonPrefab);
        playButton.transform.SetParent(CardItemsPanel, false);
        // The listener reads CardName.text and cardId when clicked, so it uses the values from the
        // latest SetData.
        playButton.GetComponentInChildren<Button>().onClick.AddListener(() =>
         {
             string name = CardName.text;
             try
             {
                 // For example, "Shop (Gold)" has "(" at index 5, and Remove(4) leaves "Shop".
                 // With no "(" IndexOf returns -1, Remove throws, and the name is passed
                 // unchanged.
                 int i = name.IndexOf("(");
                 name = name.Remove(i - 1);
             }
             catch { }

             businessCardScreen.PlayCardOnBusiness(cardId, name);
         });
    }
    
}
