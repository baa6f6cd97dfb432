/*
 * Holds the views of one store item row in a scroll-list adapter. CollectViews runs first: it
 * finds each child component by path under root and disables the root's ContentSizeFitter.
 * UpdateFromModel then fills those views from an ED_StoreItemModel. For credits, diamonds and
 * cards alike, a non-zero special amount shows the original count struck through beside the
 * special one. Otherwise the original count is shown with its unit, and a section whose counts are
 * both zero is hidden. The sale header appears only when the model is on sale.
 */
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MyScrollView;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using UnityEngine;
using UnityEngine.UI;

public class ED_StoreViewHolder : ScrollRectItemsAdapter.BaseItemViewsHolder
{
    public Text Name;
    public Text Description;
    public Text Price;
    public Text SpecialHeader;
    public Transform SaleHeader;
	public Image ItemPanelImage;
    public Image Image;

    public Text Credits;
    public Text Diamonds;
    public Text Cards;

    public Transform CreditsStrike;
    public Transform DiamondsStrike;
    public Transform CardsStrike;

    public Text CreditsSpecial;
    public Text DiamondsSpecial;
    public Text CardsSpecial;

    public Transform CreditsSection;
    public Transform DiamondsSection;
    public Transform CardsSection;

    RemoteImageBehaviour RemoteImage;
    /// <summary>
    /// Found on root in CollectViews; UpdateFromModel hands it the model's product id and store
    /// item.
    /// </summary>
    ED_StoreItemButton Button;


    /// <summary>
    /// Looked up and disabled in CollectViews; the public getter lets other code reach it, while
    /// only this class can replace it.
    /// </summary>
    public ContentSizeFitter contentSizeFitter { get; private set; }


    public override void CollectViews()
	{
		base.CollectViews();
        contentSizeFitter = root.GetComponent<ContentSizeFitter>();
        contentSizeFitter.enabled = false;
        // Each path must match the prefab hierarchy under root, so renaming or moving a child
        // there requires changing the string here.
        root.GetComponentAtPath("Panel/CardHeader", out Name);
        root.GetComponentAtPath("Panel/Description", out Description);
        root.GetComponentAtPath("BottomPanel/Panel/Price/PriceValue", out Price);
        root.GetComponentAtPath("BottomPanel/Items/Header/Text", out SpecialHeader);
        root.GetComponentAtPath("BottomPanel/Items/Header", out SaleHeader);
		root.GetComponentAtPath("BottomPanel/Items", out ItemPanelImage);
        // An empty path targets root itself, from which both the background Image and the Button
        // are taken.
        root.GetComponentAtPath("", out Image);
        
        root.GetComponentAtPath("BottomPanel/Items/Credits/Original", out Credits);
        root.GetComponentAtPath("BottomPanel/Items/Diamonds/Original", out Diamonds);
        root.GetComponentAtPath("BottomPanel/Items/Cards/Original", out Cards);

        root.GetComponentAtPath("BottomPanel/Items/Credits/Original/Panel", out CreditsStrike);
        root.GetComponentAtPath("BottomPanel/Items/Diamonds/Original/Panel", out DiamondsStrike);
        root.GetComponentAtPath("BottomPanel/Items/Cards/Original/Panel", out CardsStrike);

        root.GetComponentAtPath("BottomPanel/Items/Credits/Special", out CreditsSpecial);
        root.GetComponentAtPath("BottomPanel/Items/Diamonds/Special", out DiamondsSpecial);
        root.GetComponentAtPath("BottomPanel/Items/Cards/Special", out CardsSpecial);

        root.GetComponentAtPath("BottomPanel/Items/Credits", out CreditsSection);
        root.GetComponentAtPath("BottomPanel/Items/Diamonds", out DiamondsSection);
        root.GetComponentAtPath("BottomPanel/Items/Cards", out CardsSection);

        root.GetComponentAtPath("", out Button);
    }

    /// <summary>
    /// Requires CollectViews to have run, since every field written here is assigned there.
    /// </summary>
    public virtual void UpdateFromModel(ED_StoreItemModel model)
	{
        Name.text = model.PackName;
        Description.text = model.Description;
        Price.text = model.Price;
		ItemPanelImage.color = model.BackgroundColour;

		Image.sprite = model.Image;

        Button.productId = model.ProductId;
        Button.storeItem = model.StoreItem;

        // Example: Credits 100, CreditsSpecial 0 gives "<b>100</b> <size=35>credits</size>" with
        // the strike hidden; Credits 100, CreditsSpecial 150 gives plain "100" under the strike
        // and the rich "150 credits" text in CreditsSpecial.
        if (model.CreditsSpecial == 0)
        {
            CreditsStrike.gameObject.SetActive(false);
            // The singular unit is used only for exactly 1, so 0 reads as "0 credits".
            Credits.text = model.Credits == 1 ? string.Format("<b>{0}</b> <size=35>{1}</size>", model.Credits, "credit") : string.Format("<b>{0}</b> <size=35>{1}</size>", model.Credits, "credits");
            CreditsSpecial.text = "";
        }
        else
        {
            CreditsStrike.gameObject.SetActive(true);
            Credits.text = model.Credits.ToString();
            CreditsSpecial.text = model.CreditsSpecial == 1 ?string.Format("<b>{0}</b> <size=35>{1}</size>", model.CreditsSpecial, "credit") : string.Format("<b>{0}</b> <size=35>{1}</size>", model.CreditsSpecial, "credits");
        }

        // Same rules as credits, applied to diamonds.
        if (model.DiamondsSpecial == 0)
        {
            DiamondsStrike.gameObject.SetActive(false);
            Diamonds.text = model.Diamonds == 1 ? string.Format("<b>{0}</b> <size=35>{1}</size>", model.Diamonds, "diamond") : string.Format("<b>{0}</b> <size=35>{1}</size>", model.Diamonds, "diamonds");
            DiamondsSpecial.text = "";
        }
        else
        {
            DiamondsStrike.gameObject.SetActive(true);
            Diamonds.text = model.Diamonds.ToString();
            DiamondsSpecial.text = model.DiamondsSpecial == 1 ? string.Format("<b>{0}</b> <size=35>{1}</size>", model.DiamondsSpecial, "diamond") : string.Format("<b>{0}</b> <size=35>{1}</size>", model.DiamondsSpecial, "diamonds");
        }

        // Same rules as credits, applied to cards.
        if (model.CardsSpecial == 0)
        {
            CardsStrike.gameObject.SetActive(false);
            Cards.text = model.Cards == 1 ? string.Format("<b>{0}</b> <size=35>{1}</size>", model.Cards, "card") : string.Format("<b>{0}</b> <size=35>{1}</size>", model.Cards, "cards");
            CardsSpecial.text = "";
        }
        else
        {
            CardsStrike.gameObject.SetActive(true);
            Cards.text = model.Cards.ToString();
            CardsSpecial.text = model.CardsSpecial == 1 ? string.Format("<b>{0}</b> <size=35>{1}</size>", model.CardsSpecial, "card") : string.Format("<b>{0}</b> <size=35>{1}</size>", model.CardsSpecial, "cards");
        }

        // Hidden only when both counts are zero, so a special amount over an original of 0 still
        // shows the section with a struck "0".
        if (model.CreditsSpecial == 0 && model.Credits == 0)
            CreditsSection.gameObject.SetActive(false);
        else
            CreditsSection.gameObject.SetActive(true);

        if (model.DiamondsSpecial == 0 && model.Diamonds == 0)
            DiamondsSection.gameObject.SetActive(false);
        else
            DiamondsSection.gameObject.SetActive(true);

        if (model.CardsSpecial == 0 && model.Cards == 0)
            CardsSection.gameObject.SetActive(false);
        else
            CardsSection.gameObject.SetActive(true);

        // When not on sale the header is hidden and its text is left unchanged.
        SaleHeader.gameObject.SetActive(model.isOnSale);
        if(model.isOnSale)
            SpecialHeader.text = model.SaleName;
    }
}
