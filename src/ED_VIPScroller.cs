/*
 * Pages a selected player's VIP businesses into a recycling scroll list, either restoring them
 * from saved screen data or fetching them from the server one page at a time. Load and
 * RefreshLeaderboard pick the source, and both sources pass their JSON to LoadData, which keeps
 * the raw records and appends display models to the list. Update asks for the next page when too
 * few items are left after the last visible one, and the _Fetching flag holds off further
 * requests. SaveData stores the records, page number and scroll position so that GetFromFile can
 * restore the list later.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using frame8.ScrollRectItemsAdapter.Util;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class ED_VIPScroller : SRIA<ED_VIPBusinessesParams, ED_VIPBusinessesViewHolder>
{
    private bool _Fetching = false;
    // The scroll position at which a page request failed, or -1 (see Update).
    private double failedAt = -1;
    /// <summary>
    /// Frame counter and target position used by Update to apply a restored scroll position a
    /// second time.
    /// </summary>
    private int delay = 0;
	private bool setScroller = false;
	private double scrollPos = 0f;
    
	[HideInInspector]
	public ED_ScreenV2 Screen;
	[HideInInspector]
	public int BusinessLeaderboardId;
    
    /// <summary>
    /// Raw records of every page loaded so far, kept so SaveData can serialize them; the list's
    /// display models live separately in _Params.Data.
    /// </summary>
    private List<ED_VIPBusinessesData> allBusinesses = new List<ED_VIPBusinessesData>();
    private int _pageNumber = 0;
    
    public void Load()
    {
        // Non-empty saved screen data means there is a state to restore, so no server request is
        // made.
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
        {
            GetFromServer();
        }
    }

    public void RefreshLeaderboard(int Id)
    {
        _Fetching = false;
        failedAt = -1;
        allBusinesses = new List<ED_VIPBusinessesData>();
        _pageNumber = 0;
        _Params.Data = new List<ED_VIPBusinessesItemModel>();
        // A large cap that lets Update keep requesting pages; LoadData lowers it to the real count
        // once an empty page arrives.
        _Params.totalCapacity = 10000;
        // Resets the adapter to the now empty data list.
        ResetItems(_Params.Data.Count, true, false);
        
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
        {
            GetFromServer();
        }
    }

    private void GetFromServer()
    {
        _Fetching = true;
        Screen.MainMenuBar.StartLoading();
        // The page is chosen by _pageNumber, which LoadData advances only after a non-empty page.
        var request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/PlayerVIP/"+ED_GreedCityManager.SelectedPlayer.Id+"?pageNumber=" + _pageNumber),  HTTPMethods.Get);
        request.Callback += (req, response) =>
        {
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                // Records where the list was when the request failed, so Update retries only after
                // the user scrolls.
                failedAt = GetVirtualAbstractNormalizedScrollPosition();
                Screen.EndLoading();
                return;
            }
            LoadData(response.DataAsText);
            Screen.EndLoading();
        };
        ED_Helper.HttpInfoAuthorized(request,2);

    }

    private void LoadData(string dataAsText)
    {
        var businesses = JsonConvert.DeserializeObject<List<ED_VIPBusinessesData>>(dataAsText);
        allBusinesses.AddRange(businesses);

        List<ED_VIPBusinessesItemModel> models = new List<ED_VIPBusinessesItemModel>();
        for (int i = 0; i < businesses.Count; i++)
        {
            var model = new ED_VIPBusinessesItemModel
            {
                BusinessId = businesses[i].Id,
                Rank        = businesses[i].Rank.ToString(),
                Name        = businesses[i].Name,
                ImageURL    = businesses[i].ImageUrl,
                Location    = businesses[i].Location,
                Description = businesses[i].Description,
                Value       = businesses[i].Value.ToString(),
                ValueType   = businesses[i].ValueType,
                OwnerId     = businesses[i].OwnerId,
                isPurchaseFreeze = businesses[i].isPurchaseFreeze
            };
            models.Add(model);
        }
        // Checked after AddRange, so the no-results view appears only when no page so far has held
        // any record.
        if (allBusinesses.Count == 0)
        {
            Screen.ShowNoResults(true);
        }
        // A non-empty page is shown and the page number advances. An empty page sets totalCapacity
        // to the current count; for example, with 20 items Update then computes min(20 +
        // preFetched, 20) = 20, which is not above 20, so no further request is made.
        if (businesses.Count != 0)
        {
            OnPreFetchingFinished(models);
            _pageNumber++;
        }
        else
        {
            _Params.totalCapacity = _Params.Data.Count;
        }
    }

    private void GetFromFile()
    {
        _Fetching = true;
        var info = JsonConvert.DeserializeObject<ED_SaveScreenInfo>(ED_GreedCityManager.ScreenData);
        LoadData(info.SerializedData);
        // Replaces the page number that LoadData advanced with the saved one.
        _pageNumber = info.PageNumber;
        // The position is set now and again from Update: delay becomes 1 on the first frame and 2
        // on the second, when it exceeds 1 and the position is applied again.
        SetVirtualAbstractNormalizedScrollPosition(info.NormalizedScrollPosition);
        setScroller = true;
        scrollPos = info.NormalizedScrollPosition;
        Screen.EndLoading();
    }

    private void OnPreFetchingFinished(List<ED_VIPBusinessesItemModel> models)
    {
        // Taken before AddRange so the insert starts at the first new index; with 20 items and 10
        // new ones, InsertItems(20, 10).
        int oldCount = _Params.Data.Count;
        _Params.Data.AddRange(models);
       	
        InsertItems(oldCount, models.Count);
        _Fetching = false;
    }
    protected override void Update()
    {
        base.Update();
	    if(setScroller){
	    	delay++;
	    	if(delay > 1){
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
        // While a request or restore is in progress no further page is requested; only
        // OnPreFetchingFinished and the block above clear this flag.
        if (_Fetching)
            return;

        // With no visible items this stays -1, so every item counts as remaining after it.
        int lastVisibleItemIndex = -1;
        if(_VisibleItemsCount > 0)
            lastVisibleItemIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;

        // Example: 20 items with the last visible at index 14 leaves 5; with preFetchedItemsCount
        // 10 that is below 10, so the target becomes 30, capped by totalCapacity, and since 30 >
        // 20 a page is requested.
        int remainingItemsAfterLastVisibleOne = _Params.Data.Count - (lastVisibleItemIndex + 1);
        if (remainingItemsAfterLastVisibleOne < _Params.preFetchedItemsCount)
        {
            int want_to_hold_at_least = _Params.Data.Count + _Params.preFetchedItemsCount;
            if (_Params.totalCapacity > -1)
                want_to_hold_at_least = Mathf.Min(want_to_hold_at_least, _Params.totalCapacity);
            
            if (want_to_hold_at_least > _Params.Data.Count)
                GetFromServer();
        }
    }
    /// <summary>
    /// Builds a holder from the item prefab for the given index; the adapter then fills it through
    /// UpdateViewsHolder.
    /// </summary>
    protected override ED_VIPBusinessesViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_VIPBusinessesViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex);

        return instance;
    }

    protected override void UpdateViewsHolder(ED_VIPBusinessesViewHolder newOrRecycled)
    {
        // ItemIndex selects the model, so the same holder can show a different item when recycled.
        var model = _Params.Data[newOrRecycled.ItemIndex];
        newOrRecycled.UpdateFromModel(model);
    }

    /// <summary>
    /// Saves raw records rather than models; GetFromFile passes them back through LoadData to
    /// rebuild the models.
    /// </summary>
    internal void SaveData()
    {
        var saveInfo = new ED_SaveScreenInfo();
        saveInfo.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
        saveInfo.PageNumber = _pageNumber;
        saveInfo.SerializedData = JsonConvert.SerializeObject(allBusinesses);
        Screen.ScreenData.Data = JsonConvert.SerializeObject(saveInfo);
    }
}

/// <summary>
/// Display data for one row; Rank and Value are turned into strings by LoadData.
/// </summary>
public class ED_VIPBusinessesItemModel
{
    public int BusinessId;
    public int OwnerId;
    
    public string Rank;
    public string Name;
    public string Description;
    public string Value;
    public string ValueType;
    
    public string ImageURL;
    public string Location;
    
    public bool isPurchaseFreeze;
}

[Serializable]
public class ED_VIPBusinessesParams : BaseParamsWithPrefabAndData<ED_VIPBusinessesItemModel>
{
    /// <summary>
    /// How many items past the last visible one Update tries to keep loaded before it asks for
    /// another page.
    /// </summary>
    public int preFetchedItemsCount;
    [Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
    public int totalCapacity;
}


public class ED_VIPBusinessesViewHolder : BaseItemViewsHolder
{
    Text Rank;
    Text Name;
    Text Description;
    Text Value;
    Text ValueType;
    Text Location;
    
    Image PurchaseFreeze;
    RemoteImageBehaviour RemoteImage;
    ED_PlayerVIPButton Button;

    /// <summary>
    /// Looks up each row's components by their path under the holder's root object.
    /// </summary>
    public override void CollectViews()
    {
        base.CollectViews();
        root.GetComponentAtPath("Panel/PlayerProfile/Rank"  , out Rank);
        root.GetComponentAtPath("Panel/Panel/BusinessName"   , out Name);
        root.GetComponentAtPath("Panel/Panel/Description"   , out Description);
        root.GetComponentAtPath("Panel/Panel/Value"  , out Value);
        root.GetComponentAtPath("Panel/Panel/ValueType" , out ValueType);
        root.GetComponentAtPath("BottomBar/Location"  , out Location);
        root.GetComponentAtPath("BottomBar/PurchaseFreeze"  , out PurchaseFreeze);
        root.GetComponentAtPath("Panel/PlayerProfile" , out RemoteImage);
        root.GetComponentAtPath("" , out Button);
    }

    public virtual void UpdateFromModel(ED_VIPBusinessesItemModel model)
    {
        Rank.text       = model.Rank;
        Name.text       = model.Name;
        Description.text = model.Description;
        Value.text      = model.Value;
        ValueType.text  = model.ValueType;
        Location.text   = model.Location;
        // The freeze image is shown only for businesses whose purchase is frozen.
        PurchaseFreeze.enabled = model.isPurchaseFreeze;
        RemoteImage.Load(model.ImageURL);
        // Hands the business id to the row's button, so each recycled row acts on its current
        // business.
        Button.BusinessId = model.BusinessId;
    }
}
