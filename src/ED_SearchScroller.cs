/*
 * Pages player search results into a recycling scroll list. GetFromServer asks API/Search for the
 * current page of SearchField, and LoadData appends the answer both to allPlayers and to the
 * list's models, moving _pageNumber on; an empty page caps totalCapacity so no more pages are
 * asked for. Update asks for the next page when fewer than preFetchedItemsCount items lie after
 * the last visible one, while _Fetching keeps requests from overlapping. SaveData stores the
 * results, page number and scroll position in the screen data, and Load restores from that instead
 * of the server. Item heights are measured with a hidden dummy views holder in CollectItemsSizes.
 */
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MyUI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.Common.DragHandling;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using frame8.ScrollRectItemsAdapter.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ED_SearchScroller : SRIA<ED_SearchParams, ED_SearchViewHolder>
{
    [HideInInspector]
    public ED_SearchScreen Screen;

    /// <summary>
    /// Set from the start of a request until its page is inserted; Update asks for nothing while it
    /// is set. An empty page leaves it set, which also stops further requests.
    /// </summary>
    private bool _Fetching = false;
    // The scroll position at which a page request failed, or -1 (see Update).
    private double failedAt = -1;
    // The page request last made; the answer to one made before a new search is dropped.
    private BestHTTP.HTTPRequest pageRequest;

    /// <summary>
    /// With setScroller and scrollPos, reapplies a restored scroll position on the second Update
    /// after GetFromFile: delay reaches 1, then 2, which is &gt; 1.
    /// </summary>
    private int delay = 0;
    private bool setScroller = false;
    private double scrollPos = 0;

    /// <summary>
    /// Next page to ask for; page 0 replaces allPlayers instead of appending to it.
    /// </summary>
    int _pageNumber;
    ED_SearchViewHolder _PreloadDummyEntry;
    /// <summary>
    /// Every page received so far, as one result; SaveData serializes it.
    /// </summary>
    PlayerSearchResult allPlayers = new PlayerSearchResult();

    [HideInInspector]
    public string SearchField;

    /// <summary>
    /// First item whose height is not measured yet; CollectItemsSizes measures from here to the end
    /// of the data.
    /// </summary>
    int lastIndex = 0;

    // Important: Awake() is used internally by the adapter's base classes. Use Start() instead if you need some initializations

    protected override void Start()
    {
        // The dummy item is used only to measure each item's size; it is never initialized as a regular item
        _PreloadDummyEntry = CreateViewsHolder(-1);
        _PreloadDummyEntry.root.name = "ToolEntryDummyItem";

        _PreloadDummyEntry.root.SetParent(_Params.itemPrefab.parent, false);
        _PreloadDummyEntry.root.transform.SetPositionAndRotation(_Params.itemPrefab.position, _Params.itemPrefab.rotation);

        _PreloadDummyEntry.contentSizeFitter.enabled = true;

        // Keeps Update from asking for a page before Load or RefreshLeaderboard starts the first
        // one.
        _Fetching = true;

        base.Start();
    }

    /// <summary>
    /// Saved screen data takes precedence over asking the server.
    /// </summary>
    public void Load()
    {
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))                
            GetFromFile();            
        else
            GetFromServer();
    }

    /// <summary>
    /// Starts a new search from page 0 with an empty list, then loads from saved data or the
    /// server.
    /// </summary>
    public void RefreshLeaderboard()
    {
        _Fetching = false;
        failedAt = -1;
        // Clearing the request makes the callback of any request still running fail the
        // pageRequest check and be dropped.
        pageRequest = null;
        allPlayers = new PlayerSearchResult();
        _pageNumber = 0;
        _Params.Data = new List<ED_SearchItemModel>();
        // Lifts a cap left by an earlier empty page.
        _Params.totalCapacity = 10000;
        ResetItems(_Params.Data.Count, true);
        Screen.Status.text = "";
        Screen.Status.enabled = false;
        Screen.ShowNoResults(false);

        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
            GetFromServer();

    }

    /// <summary>
    /// The saved results are loaded as one page; _pageNumber is 0 after a reset, so they replace
    /// allPlayers.
    /// </summary>
    private void GetFromFile()
    {
        _Fetching = true;
        var screenInfo = JsonConvert.DeserializeObject<ED_SaveScreenInfo>(ED_GreedCityManager.ScreenData);
        LoadData(screenInfo.SerializedData);

        // Set after LoadData so the saved number overrides LoadData's increment; a saved 3 means
        // page 3 is the next one asked for.
        _pageNumber = screenInfo.PageNumber;

        // Applied now and once more from Update through setScroller.
        SetVirtualAbstractNormalizedScrollPosition(screenInfo.NormalizedScrollPosition);
        setScroller = true;
        scrollPos = screenInfo.NormalizedScrollPosition;
        Screen.EndLoading();
    }

    public void GetFromServer()
    {
        _Fetching = true;
        Screen.MainMenuBar.StartLoading();                                    

        // The query always uses typeId 2; for SearchField "bob" and page 0 the path ends in
        // "API/Search/?search=bob&typeId=2&pageNumber=0".
        var request = new BestHTTP.HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Search/?search=" + SearchField + "&typeId=" + 2 + "&pageNumber=" + _pageNumber), BestHTTP.HTTPMethods.Get, (req, response) =>
        {
            // Results of an earlier search must not reach the new one.
            if (req != pageRequest)
                return;

            if (response == null || !response.IsSuccess)
            {                    
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                // _Fetching stays set; Update clears it once the scroll position moves away from
                // this one.
                failedAt = GetVirtualAbstractNormalizedScrollPosition();
                Screen.EndLoading();
                return;
            }

            LoadData(response.DataAsText);
            Screen.EndLoading();
        });

        // Stored before sending, so the callback can compare against it.
        pageRequest = request;
        ED_Helper.HttpInfoAuthorized(request);
    }

    private void LoadData(string dataAsText)
    {
        var page = JsonConvert.DeserializeObject<PlayerSearchResult>(dataAsText);
        if (_pageNumber == 0)            
            allPlayers = page;            
        else            
            allPlayers.SearchResults.AddRange(page.SearchResults);

        // The count comes from the server's TotalResults, not from the list: 1 gives "1 player
        // found", 0 gives "0 players found".
        Screen.Status.text = string.Format("{0} {1} found", page.TotalResults, (page.TotalResults == 1 ? "player" : "players"));
        Screen.Status.enabled = true;

        List<ED_SearchItemModel> models = new List<ED_SearchItemModel>();
        for (int i = 0; i < page.SearchResults.Count; i++)
        {                
            var model = new ED_SearchItemModel
            {
                UserId = page.SearchResults[i].Id,
                Name = page.SearchResults[i].Alias,
                ImageURL = page.SearchResults[i].Image,
                Location = page.SearchResults[i].Location
            };
            models.Add(model);
        }
       
        // The no-results notice depends on all results so far, so an empty last page after earlier
        // results does not show it.
        if (allPlayers.SearchResults.Count == 0)            
            Screen.ShowNoResults(true);                            

        if (page.SearchResults.Count != 0)
        {                
            OnPreFetchingFinished(models);
            _pageNumber += 1;
        }
        else
        {                
            // An empty page sets the cap to the current count, so Update's virtualCount can no
            // longer exceed it.
            _Params.totalCapacity = _Params.Data.Count;
        }
    }

    /// <summary>
    /// New models go to the end of the data, and _Fetching is cleared so Update may ask for the
    /// next page.
    /// </summary>
    void OnPreFetchingFinished(List<ED_SearchItemModel> models)
    {
        // InsertItems creates the needed ViewsHolders, updates their views and the content size
        int indexStartingToLoadNewItems = _Params.Data.Count;
        _Params.Data.AddRange(models);
        
        InsertItems(indexStartingToLoadNewItems, models.Count);

        _Fetching = false;
    }

    protected override void CollectItemsSizes(ItemCountChangeMode changeMode, int count, int indexIfInsertingOrRemoving, ItemsDescriptor itemsDesc)
    {
        // Only items added since the last call are measured, starting at lastIndex.
        base.CollectItemsSizes(changeMode, count, indexIfInsertingOrRemoving, itemsDesc);

        // The dummy item is filled with each new model and its layout rebuilt to measure the item's height
        itemsDesc.BeginChangingItemsSizes(lastIndex);
        _PreloadDummyEntry.root.gameObject.SetActive(true);
        for (int i = lastIndex; i < _Params.Data.Count; ++i)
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
        if (setScroller)
        {
            delay += 1;
            if (delay > 1)
            {
                delay = 0;
                setScroller = false;
                SetVirtualAbstractNormalizedScrollPosition(scrollPos);
            }
        }
        

        // After a failed page request the flag is kept until the list is scrolled, so the page is
        // asked again then and a failing server is not asked in every frame.
        if (failedAt >= 0 && failedAt != GetVirtualAbstractNormalizedScrollPosition())
        {
            failedAt = -1;
            _Fetching = false;
        }
        if (_Fetching)
            return;


        // -1 when nothing is visible, so every item counts as lying after the last visible one.
        int lastVisibleItemIndex = -1;
        if (_VisibleItemsCount > 0)
            lastVisibleItemIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;

        // With 20 items and the last visible at index 14, 5 items remain after it.
        var itemsAfterLastVisible = _Params.Data.Count - (lastVisibleItemIndex + 1);
        
        // With preFetchedItemsCount 10, 5 < 10, so virtualCount becomes 30, capped by
        // totalCapacity unless that is -1; a next page is asked for only if the result still
        // exceeds 20.
        if (itemsAfterLastVisible < _Params.preFetchedItemsCount)
        {
            int virtualCount = _Params.Data.Count + _Params.preFetchedItemsCount;

            if (_Params.totalCapacity > -1)
                virtualCount = Mathf.Min(virtualCount, _Params.totalCapacity);

            if (virtualCount > _Params.Data.Count)
                GetFromServer();
        }
    }

    /// <summary>
    /// Creates a views holder from the item prefab.
    /// </summary>
    protected override ED_SearchViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_SearchViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex);

        return instance;
    }


    /// <summary>
    /// Responsible for updating views references in a ViewsHolder recently retrieved either from the pool or newly-created from CreateViewsHolder().
    /// </summary>
    protected override void UpdateViewsHolder(ED_SearchViewHolder newOrRecycled)
    {            
        ED_SearchItemModel model = _Params.Data[newOrRecycled.ItemIndex];
        newOrRecycled.UpdateFromModel(model);
    }

    /// <summary>
    /// Writes exactly what GetFromFile reads back: scroll position, next page number and all
    /// results received.
    /// </summary>
    internal void SaveData()
    {
        ED_SaveScreenInfo saveInfo = new ED_SaveScreenInfo();
        saveInfo.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
        saveInfo.PageNumber = _pageNumber;
        saveInfo.SerializedData = JsonConvert.SerializeObject(allPlayers);
        Screen.ScreenData.Data = JsonConvert.SerializeObject(saveInfo);
    }
}
