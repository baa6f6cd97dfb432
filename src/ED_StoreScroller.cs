/*
 * Virtualized scroll list of purchasable store packs. GetFromServer turns a StoreInfoV2 into
 * ED_StoreItemModel rows, keeping only packs whose ProductId resolves to a product available to
 * purchase, and appends them through OnPreFetchingFinished. CollectItemsSizes runs when the item
 * count changes and measures each new row by laying it out in a hidden dummy holder; lastIndex
 * marks which rows are already measured. UpdateViewsHolder fills visible holders from the same
 * data list by index, and Update can apply a saved scroll position on the second frame after it is
 * requested.
 */
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ED_StoreScroller : SRIA<ED_StoreParams, ED_StoreViewHolder>
{
    [HideInInspector] public ED_Store Screen;
    [HideInInspector] public int BusinessLeaderboardId;

    ED_StoreViewHolder _PreloadDummyEntry;
    bool _Fetching = false;
    int delay = 0;
    private bool setScroller = false;
    private double scrollPos = 0d;
    int lastIndex = 0;

    protected override void Start()
    {
        // The dummy holder (index -1) sits next to the prefab with the same parent, position and
        // rotation. Its content size fitter is switched on so a layout rebuild gives each row's
        // natural height, and it is built before base.Start runs.
        _PreloadDummyEntry = CreateViewsHolder(-1);
        _PreloadDummyEntry.root.name = "ToolEntryDummyItem";
        _PreloadDummyEntry.root.SetParent(_Params.itemPrefab.parent, false);
        _PreloadDummyEntry.root.transform.SetPositionAndRotation(_Params.itemPrefab.position, _Params.itemPrefab.rotation);
        _PreloadDummyEntry.contentSizeFitter.enabled = true;

        base.Start();
    }

    public void GetFromServer(StoreInfoV2 items)
    {
        _Fetching = true;
        Screen.MainMenuBar.StartLoading();
        Debug.Log("IsInitialized");
        Screen.Message.text = items.Message;

        List<ED_StoreItemModel> models = new List<ED_StoreItemModel>();

        foreach (StoreItemsV2 item in items.Items)
        {
            ED_StoreItemModel model = new ED_StoreItemModel();
            model.isOnSale = false;
            model.PackName = item.Name.ToUpper();
            model.Description = item.Description;
            // The sale label comes from the response, falling back to "ON SPECIAL" when that is
            // null or empty.
            if (string.IsNullOrEmpty(items.Sale))
                model.SaleName = "ON SPECIAL";
            else
                model.SaleName = items.Sale;
            model.Price = "unknown";
            model.StoreItem = item;

            // StoreImageId 1 to 8 picks the pack's sprite and colour from the screen; any other id
            // leaves the image null and the colour at its default.
            switch (item.StoreImageId)
            {
                case 1:
                    model.Image = Screen.MicroPack;
                    model.BackgroundColour = Screen.MicroPackColor;
                    break;
                case 2:
                    model.Image = Screen.BoosterPack;
                    model.BackgroundColour = Screen.BoosterPackColor;
                    break;
                case 3:
                    model.Image = Screen.PowerPack;
                    model.BackgroundColour = Screen.PowerPackColor;
                    break;
                case 4:
                    model.Image = Screen.ElitePack;
                    model.BackgroundColour = Screen.ElitePackColor;
                    break;
                case 5:
                    model.Image = Screen.MegaPack;
                    model.BackgroundColour = Screen.MegaPackColor;
                    break;
                case 6:
                    model.Image = Screen.BigCardPack;
                    model.BackgroundColour = Screen.BigCardPackColor;
                    break;
                case 7:
                    model.Image = Screen.EpicDiamondPack;
                    model.BackgroundColour = Screen.EpicDiamondPackColor;
                    break;
                case 8:
                    model.Image = Screen.BigSpenderPack;
                    model.BackgroundColour = Screen.BigSpenderPackColor;
                    break;
            }

            // A pack is on sale if any of its product items has a positive SpecialValue. Item
            // types 1, 2 and 3 set credits, diamonds and cards, and the special amount is the
            // total with the bonus: Value 1000 with SpecialValue 250 gives CreditsSpecial 1250,
            // while 0 means no bonus. Other type ids are ignored, and a repeated type overwrites
            // the earlier one.
            foreach (StoreProductItemsV2 productItem in item.ProductItems)
            {
                if(productItem.SpecialValue > 0)
                    model.isOnSale = true;

                switch (productItem.ItemTypeId)
                {
                    case 1:
                        model.Credits = productItem.Value;
                        if (productItem.SpecialValue > 0)
                            model.CreditsSpecial = productItem.Value + productItem.SpecialValue;
                        else
                            model.CreditsSpecial = 0;
                        break;
                    case 2:
                        model.Diamonds = productItem.Value;
                        if (productItem.SpecialValue > 0)
                            model.DiamondsSpecial = productItem.Value + productItem.SpecialValue;
                        else
                            model.DiamondsSpecial = 0;
                        break;
                    case 3:
                        model.Cards = productItem.Value;
                        if (productItem.SpecialValue > 0)
                            model.CardsSpecial = productItem.Value + productItem.SpecialValue;
                        else
                            model.CardsSpecial = 0;
                        break;
                }
            }

            // A pack is listed only if its ProductId is set, the store controller knows it and it
            // is available to purchase; its price then becomes the store's localized string.
            // Dropped packs are not reported.
            if (item.ProductId != null)
            {
                Product product = ED_Store.Instance.StoreController.products.WithStoreSpecificID(item.ProductId);
                if (product != null)
                {
                    if (product.availableToPurchase)
                    {
                        model.ProductId = product;
                        model.Price = string.Format("{0}", product.metadata.localizedPriceString);
                        models.Add(model);
                    }
                }
            }
        }

        // With no listable packs, the no-results view is shown, nothing is inserted and loading
        // ends.
        if (models.Count == 0)
        {
            Screen.ShowNoResults(true);
            Screen.EndLoading();
        }
        if (models.Count != 0)
        {
            OnPreFetchingFinished(models);
            Screen.EndLoading();
        }
    }

    void OnPreFetchingFinished(List<ED_StoreItemModel> models)
    {
        // New models go after the existing ones: with 3 rows and 5 new, items are inserted at
        // index 3 with a count of 5.
        int prevCount = _Params.Data.Count;
        _Params.Data.AddRange(models);
        InsertItems(prevCount, models.Count, contentPanelEndEdgeStationary: false, normalizePosition: true);
        _Fetching = false;
    }

    protected override void CollectItemsSizes(ItemCountChangeMode changeMode, int count, int indexIfInsertingOrRemoving, ItemsDescriptor itemsDesc)
    {
        base.CollectItemsSizes(changeMode, count, indexIfInsertingOrRemoving, itemsDesc);

        // Only rows from lastIndex on are measured: with lastIndex 3 and 8 rows, indexes 3 to 7
        // are laid out and lastIndex becomes 8. The dummy is active only while measuring, and each
        // height is read after a forced layout rebuild.
        itemsDesc.BeginChangingItemsSizes(lastIndex);

        _PreloadDummyEntry.root.gameObject.SetActive(true);
        for (int i = lastIndex; i < _Params.Data.Count; i++)
        {
            _PreloadDummyEntry.UpdateFromModel(_Params.Data[i]);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_PreloadDummyEntry.root);
            itemsDesc[i] = _PreloadDummyEntry.root.rect.height;
        }
        lastIndex = _Params.Data.Count;
        _PreloadDummyEntry.root.gameObject.SetActive(false);

        itemsDesc.EndChangingItemsSizes();
    }

    protected override void Update()
    {
        base.Update();
        // When setScroller is set, delay counts frames and the saved scrollPos is applied on the
        // second Update after; the flag then clears.
        if (setScroller)
        {
            delay++;
            if (delay > 1)
            {
                delay = 0;
                setScroller = false;
                SetVirtualAbstractNormalizedScrollPosition(scrollPos, true);
            }
        }
    }

    protected override ED_StoreViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_StoreViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex, true, true);

        return instance;
    }

    protected override void UpdateViewsHolder(ED_StoreViewHolder newOrRecycled)
    {
        // The holder's ItemIndex indexes _Params.Data directly.
        var model = _Params.Data[newOrRecycled.ItemIndex];
        newOrRecycled.UpdateFromModel(model);
    }
}
