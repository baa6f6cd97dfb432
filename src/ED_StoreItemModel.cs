/*
 * Row model for a store pack, built by ED_StoreScroller.GetFromServer. The Special fields hold the
 * base plus bonus amount, or zero when there is no bonus.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class ED_StoreItemModel
{
    public string PackName;
    public string Description;
    public string Price;
    public Color BackgroundColour;
    public bool isOnSale;
    public string SaleName;
    public Sprite Image;
    public int Credits;
    public int Diamonds;
    public int Cards;
    public int CreditsSpecial;
    public int DiamondsSpecial;
    public int CardsSpecial;
    public StoreItemsV2 StoreItem;
    public Product ProductId;
}
