/*
 * Holds one store pack's display and purchase data: text, price, colours, image, credit, diamond
 * and card amounts with special variants, the product and the source item.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class ED_StoreData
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
    public Product ProductId;
    public StoreItemsV2 StoreItem;
}
