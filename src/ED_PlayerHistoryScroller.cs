/*
 * Shows a player's action history as a paged, virtualized list that asks the server for the next
 * page as the user nears the end. Load either rebuilds the list from a saved snapshot or requests
 * page _pageNumber; LoadData turns each returned entry into a display model with localized
 * amounts, dates and status, appends it and advances the page. Update decides when another page is
 * needed, and CollectItemsSizes measures newly appended rows with a hidden dummy entry. SaveData
 * writes the raw entries, page number and scroll position so GetFromFile can restore the same
 * view.
 */
using System;
using System.Collections.Generic;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MyScrollRect;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

using BestHTTP;
using Newtonsoft.Json;
using System.Globalization;
/// <summary>
/// Raw history entry as the PlayerHistory endpoint returns it; ActionId picks the status and icon
/// in LoadData.
/// </summary>
public class PlayerHistoryItems
{
    public int ActionId { get; set; }
    public DateTime DateTime { get; set; }
    public int Credits { get; set; }
    public int Diamonds { get; set; }
    public string Location { get; set; }
    public string BusinessName { get; set; }
    public int Id { get; set; }
}
public class ED_PlayerHistoryScroller : SRIA<ED_PlayerHistoryParams, ED_PlayerHistoryViewHolder>
{
    /// <summary>
    /// Every raw entry received so far, kept so SaveData can serialize them.
    /// </summary>
    List<PlayerHistoryItems> allHistoryItems = new List<PlayerHistoryItems>();
    /// <summary>
    /// While true, Update requests no page. It is cleared when a non-empty page is inserted, and
    /// in Update once the list is scrolled after a failed request, so an empty page ends fetching.
    /// </summary>
    bool _Fetching;
    // The scroll position at which a page request failed, or -1 (see Update).
    double failedAt = -1;
    /// <summary>
    /// Next page to request; LoadData increments it after each non-empty page.
    /// </summary>
    int _pageNumber;
    /// <summary>
    /// False while a load scheduled by LoadFromServer has not yet been started by Update.
    /// </summary>
    bool hasLoaded = true;
    ED_PlayerHistoryViewHolder _PreloadDummyEntry; // used to quickly compute items size; it is disabled at any other time and shouldn't be rendered

    [HideInInspector]
    public ED_PlayerProfileHistoryPanel Screen;


    /// <summary>
    /// Index of the first item CollectItemsSizes has not measured yet.
    /// </summary>
    int lastIndex = 0;
    protected override void Start()
    {
        // The index -1 ties the dummy to no item.
        _PreloadDummyEntry = CreateViewsHolder(-1);
        _PreloadDummyEntry.root.name = "ToolEntryDummyItem";

        _PreloadDummyEntry.root.SetParent(_Params.itemPrefab.parent, false);
        _PreloadDummyEntry.root.transform.SetPositionAndRotation(_Params.itemPrefab.position, _Params.itemPrefab.rotation);
        _PreloadDummyEntry.contentSizeFitter.enabled = true; // the dummy entry will be the basis for computing all items' size (instead of them having their own ContentSizeFitter)

        base.Start();
        // No page is requested from Update until Load runs and a page is inserted.
        _Fetching = true;
    }

    int delay;
    /// <summary>
    /// Schedules Load for a later frame: Update counts delay up and calls Load once it passes 1,
    /// two Updates after this call.
    /// </summary>
    public void LoadFromServer()
    {
        delay = 0;
        hasLoaded = false;
    }

    /// <summary>
    /// Saved screen data means restoring from the snapshot; otherwise the current page is fetched
    /// from the server.
    /// </summary>
    public void Load()
    {
        if (!string.IsNullOrEmpty(Screen.ScreenData))
            GetFromFile();
        else
            GetFromServer();
    }
    /// <summary>Try not to instantiate objects in this method; your views should be completely created in the Awake() method of your <see cref="ED_PlayerHistoryViewHolder"/>s</summary>
    protected override ED_PlayerHistoryViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_PlayerHistoryViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex);

        return instance;
    }

    /// <summary>
    /// Here you bind your data to the views
    /// </summary>
    protected override void UpdateViewsHolder(ED_PlayerHistoryViewHolder newOrRecycled)
    {
        ED_PlayerHistoryItemModel model = _Params.Data[newOrRecycled.ItemIndex];
        // Records on the model the index it is bound to.
        model.itemIndexId = newOrRecycled.ItemIndex;
        newOrRecycled.UpdateFromModel(model);
    }



    /// <summary>Measures the items added since the last call using the dummy entry</summary>
    protected override void CollectItemsSizes(ItemCountChangeMode changeMode, int count, int indexIfInsertingOrRemoving, ItemsDescriptor itemsDesc)
    {
        base.CollectItemsSizes(changeMode, count, indexIfInsertingOrRemoving, itemsDesc);

        // Items are only appended, so only rows from lastIndex on are measured. With 20 measured
        // rows and a page of 10 inserted, rows 20 to 29 get sizes and lastIndex becomes 30.
        itemsDesc.BeginChangingItemsSizes(lastIndex);
        _PreloadDummyEntry.root.gameObject.SetActive(true); // enable it for using its size
        for (int i = lastIndex; i < _Params.Data.Count; i++)
        {
            _PreloadDummyEntry.UpdateFromModel(_Params.Data[i]);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_PreloadDummyEntry.root); // wait for proper layout
            // Each row takes the dummy's height after laying it out with that row's data.
            itemsDesc[i] = _PreloadDummyEntry.root.rect.height;
        }
        lastIndex = _Params.Data.Count;

        _PreloadDummyEntry.root.gameObject.SetActive(false);

        itemsDesc.EndChangingItemsSizes();

    }
    protected override void Update()
    {
        base.Update();

        if (!hasLoaded)
        {
            delay++;
            if (delay > 1)
            {
                hasLoaded = true;
                delay = 0;
                Load();
            }
        }
        

        // After a failed page request the flag is kept until the list is scrolled, so the page is
        // asked again then and a failing server is not asked in every frame.
        if (failedAt >= 0 && failedAt != GetVirtualAbstractNormalizedScrollPosition())
        {
            failedAt = -1;
            _Fetching = false;
        }
        if (_Fetching) { return; }
        int maxVisibleIndex = -1;
        // Index of the last visible row, or -1 when none is visible.
        if (_VisibleItemsCount > 0) { maxVisibleIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex; }

        int itemsAfterMaxVisibleIndexCount = _Params.Data.Count - (maxVisibleIndex + 1);
        // Prefetches when fewer than preFetchedItemsCount rows remain below the view. With 20
        // rows, last visible index 14 and preFetchedItemsCount 10, 5 rows remain and newCount is
        // 30; once totalCapacity is set to 20 after an empty page, newCount is 20 and nothing is
        // requested.
        if (itemsAfterMaxVisibleIndexCount < _Params.preFetchedItemsCount)
        {
            var newCount = _Params.Data.Count + _Params.preFetchedItemsCount;
            if (_Params.totalCapacity > -1)
                newCount = Mathf.Min(newCount, _Params.totalCapacity);

            if (newCount > _Params.Data.Count)
                GetFromServer();
        }
    }

    /// <summary>
    /// Restores from ED_GreedCityManager.ScreenData: rebuilds rows from the saved entries, sets the
    /// page number from the snapshot, replacing the increment LoadData made, and scrolls to the
    /// saved position.
    /// </summary>
    void GetFromFile()
    {
        _Fetching = true;

        ED_SaveScreenInfo saveScreenInfo = JsonConvert.DeserializeObject<ED_SaveScreenInfo>(ED_GreedCityManager.ScreenData);

        LoadData(saveScreenInfo.SerializedData);

        _pageNumber = saveScreenInfo.PageNumber;

        SetVirtualAbstractNormalizedScrollPosition(saveScreenInfo.NormalizedScrollPosition, true);

        Screen.EndLoading();
    }

    /// <summary>
    /// Stores the scroll position, next page and every raw entry received into the player screen's
    /// data, in the form GetFromFile reads back.
    /// </summary>
    public void SaveData()
    {
        ED_SaveScreenInfo saveScreenInfo = new ED_SaveScreenInfo();
        saveScreenInfo.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
        saveScreenInfo.PageNumber = _pageNumber;

        saveScreenInfo.SerializedData = JsonConvert.SerializeObject(allHistoryItems);

        Screen.PlayerScreen.ScreenData.Data = JsonConvert.SerializeObject(saveScreenInfo);
    }
    void GetFromServer()
    {
        // Set before the request so Update sends no second request while this one is pending.
        _Fetching = true;

        Screen.StartLoading();

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/PlayerHistory/" + ED_GreedCityManager.SelectedPlayer.Id + "?pageNumber=" + _pageNumber),
                                         HTTPMethods.Get,
                                         (req, response) => 
                                         {
                                             // On failure _Fetching stays true until the list is
                                             // scrolled; then Update asks for the page again.
                                             if (response == null || !response.IsSuccess)
                                             {
                                                 ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                                                 failedAt = GetVirtualAbstractNormalizedScrollPosition();
                                                 Screen.EndLoading();
                                                 return;
                                             }

                                             LoadData(response.DataAsText);
                                             Screen.EndLoading();
                                         });

        ED_Helper.HttpInfoAuthorized(request, 2);

    }

    /// <summary>
    /// Parses one page of entries, appends the raw entries and converts each into a display model.
    /// </summary>
    private void LoadData(string response)
    {
        List<PlayerHistoryItems> storageItems = JsonConvert.DeserializeObject<List<PlayerHistoryItems>>(response);
        allHistoryItems.AddRange(storageItems);
        List<ED_PlayerHistoryItemModel> models = new List<ED_PlayerHistoryItemModel>();
        for (int i = 0; i < storageItems.Count; i++)
        {
            ED_PlayerHistoryItemModel model = new ED_PlayerHistoryItemModel();

            model.BusinessId = storageItems[i].Id;
            model.BusinessName = storageItems[i].BusinessName;
            model.Message = storageItems[i].Location;
            // Value is the credit count; ValueAppendix adds the localized unit and, when diamonds
            // are nonzero, a second line.
            model.Value = "" + storageItems[i].Credits.ToString();

            // With no diamonds the unit goes on its own line. With 5 credits and 2 diamonds the
            // appendix is the credits word with a comma, then a new line with 2 and the diamonds
            // word; 0 credits add no credit word, and 0 credits with 0 diamonds leave it unset.
            if (storageItems[i].Diamonds == 0)
            {
                if (storageItems[i].Credits > 1)
                    model.ValueAppendix = Environment.NewLine + Language.Get("credits", "HOME");
                if (storageItems[i].Credits == 1)
                    model.ValueAppendix = Environment.NewLine + Language.Get("credit", "HOME");
            }
            else
            {
                if (storageItems[i].Credits > 1)
                    model.ValueAppendix = Language.Get("credits", "HOME") + ",";
                if (storageItems[i].Credits == 1)
                    model.ValueAppendix = Language.Get("credit", "HOME") + ",";

                if (storageItems[i].Diamonds > 0)
                {
                    if (storageItems[i].Diamonds > 1)
                        model.ValueAppendix += Environment.NewLine + storageItems[i].Diamonds + " " + Language.Get("diamonds", "HOME");
                    if (storageItems[i].Diamonds == 1)
                        model.ValueAppendix += Environment.NewLine + storageItems[i].Diamonds + " " + Language.Get("diamond", "HOME");

                }
            }

            // The culture uses the language code as region too, lower then upper case, so a code
            // XX gives xx-XX; EN is mapped to en-US.
            string language = Language.CurrentLanguage().ToString();
            string country = Language.CurrentLanguage().ToString();

            if (Language.CurrentLanguage() == LanguageCode.EN)
                country = "US";

            CultureInfo ci = new CultureInfo(language.ToLower() + "-" + country.ToUpper());
            model.DayOfWeek = storageItems[i].DateTime.ToString("dddd", ci);
            model.DateString = storageItems[i].DateTime.ToString("d MMM yyyy", ci);
            // The h:mm tt pattern gives 12-hour time with the culture's AM/PM designator.
            model.TimeString = storageItems[i].DateTime.ToString("h:mm tt", ci);

            // ActionId picks status text and icon; 1 also replaces the business name and clears
            // the amount, and an unknown id leaves status and icon unset.
            switch (storageItems[i].ActionId)
            {
                case 1:
                    model.Status = Language.Get("joined", "HOME");
                    model.IconSprite = Screen.JoinedIcon;
                    model.BusinessName = Language.Get("joined", "HOME") + " Greed City";
                    model.Value = "";
                    break;
                case 2:
                    model.Status = Language.Get("founded", "HOME");
                    model.IconSprite = Screen.FoundedIcon;
                    break;
                case 3:
                    model.Status = Language.Get("purchased", "HOME");
                    model.IconSprite = Screen.PurchasedIcon;
                    break;
                case 4:
                    model.Status = Language.Get("sold", "HOME");
                    model.IconSprite = Screen.SoldIcon;
                    break;
                case 5:
                    model.Status = Language.Get("upgraded", "HOME");
                    model.IconSprite = Screen.UpgradedIcon;
                    break;
                default:
                    break;
            }

            models.Add(model);
        }

        // An empty page marks the end: capacity is fixed at the current count so Update stops
        // asking, and _Fetching stays set.
        if (storageItems.Count != 0)
        {
            OnPreFetchingFinished(models);
            _pageNumber++;
        }
        else
        {
            _Params.totalCapacity = _Params.Data.Count;
        }
    }

    /// <summary>Called when retrieving of <see cref="ED_PlayerHistoryParams.preFetchedItemsCount"/> items is complete</summary>
    void OnPreFetchingFinished(List<ED_PlayerHistoryItemModel> models)
    {
        // Appends the models after the existing rows and tells the adapter; clearing _Fetching
        // lets Update ask for the next page.
        var startingIndex = _Params.Data.Count;

        _Params.Data.AddRange(models);
        InsertItems(startingIndex, models.Count, false);

        _Fetching = false;
    }
}

/// <summary>
/// Inspector settings: preFetchedItemsCount is how many rows may remain below the view before the
/// next page is requested, and LoadData sets totalCapacity to the row count once an empty page
/// arrives.
/// </summary>
[Serializable]
public class ED_PlayerHistoryParams : BaseParamsWithPrefabAndData<ED_PlayerHistoryItemModel>
{
    public int preFetchedItemsCount;
    [Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
    public int totalCapacity;
}
