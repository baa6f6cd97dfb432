/*
 * Runs a paging list of followers, following or friends for the selected player on the SRIA scroll
 * adapter. Pages come either from the server, one page number at a time, or from saved screen data
 * that restores the loaded players, page counter and scroll position. Each page is kept in
 * allPlayers for saving, turned into item models and appended to the adapter data. Update asks for
 * the next page when too few items remain past the last visible one, and the _Fetching flag blocks
 * new requests until a page is inserted or a failure is cleared.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using frame8.ScrollRectItemsAdapter.Util;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ED_PlayersScroller : SRIA<ED_PlayersParams, ED_PlayersViewHolder>
{
    [HideInInspector]
    public ED_ScreenV2 Screen;
       
    /// <summary>
    /// Next page to request; starts at 0 and grows by one for each non-empty page.
    /// </summary>
    private int _pageNumber = 0;
    private bool _Fetching = false;
    // The scroll position at which a page request failed, or -1 (see Update).
    private double failedAt = -1;
    /// <summary>
    /// delay, setScroller and scrollPos let Update apply a restored scroll position again on the
    /// second frame after GetFromFile.
    /// </summary>
    private int delay = 0;
    private bool setScroller = false;
    private double scrollPos = 0;


    public ED_PlayerScreenType PlayersScreenType;




    private List<ED_PlayersData> allPlayers = new List<ED_PlayersData>();

    protected override void Start()
    {
        base.Start();
    }

    public void Load()
    {
        // Saved screen data wins: when present, the list is rebuilt from it and the server is not
        // asked.
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
            GetFromServer();
    }

    /// <summary>
    /// Clears all paging state and items, then loads from the same source that Load would choose.
    /// totalCapacity goes back to 10000 because an empty page lowers it to the item count, which
    /// would otherwise keep paging stopped.
    /// </summary>
    public void RefreshLeaderboard(int Id)
    {
        _Fetching = false;
        failedAt = -1;
        allPlayers = new List<ED_PlayersData>();
        _pageNumber = 0;
        _Params.Data = new List<ED_PlayersItemModel>();
        _Params.totalCapacity = 10000;
        ResetItems(_Params.Data.Count, refresh: true);
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
            GetFromServer();
    }

    private void GetFromServer()
    {
        _Fetching = true;

        Screen.MainMenuBar.StartLoading();

        var apiPath = string.Empty;

        switch (PlayersScreenType)
        {
            case ED_PlayerScreenType.Following:
                apiPath = "API/Following/";
                break;
            case ED_PlayerScreenType.Followers:
                apiPath = "API/Followers/";
                break;
            case ED_PlayerScreenType.Friends:
                apiPath = "API/Friends/";
                break;
        }


        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + apiPath + ED_GreedCityManager.SelectedPlayer.Id + "?pageNumber=" + _pageNumber), HTTPMethods.Get, (req, response) =>
        {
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

        ED_Helper.HttpInfoAuthorized(request);
    }

    private void GetFromFile()
    {
        _Fetching = true;
        ED_SaveScreenInfo saveInfo = JsonConvert.DeserializeObject<ED_SaveScreenInfo>(ED_GreedCityManager.ScreenData);
        LoadData(saveInfo.SerializedData);
        // This overwrites the increment LoadData just made, since the saved counter already points
        // past the saved pages.
        _pageNumber = saveInfo.PageNumber;
        // The position is applied now and stored so that Update applies it once more two frames
        // later.
        SetVirtualAbstractNormalizedScrollPosition(saveInfo.NormalizedScrollPosition);
        setScroller = true;
        scrollPos = saveInfo.NormalizedScrollPosition;
        Screen.EndLoading();
    }

    /// <summary>
    /// Example: a page of 20 players appends 20 models and moves _pageNumber from 2 to 3. An empty
    /// page instead leaves _Fetching set and caps totalCapacity at the current count, so no further
    /// page is requested.
    /// </summary>
    private void LoadData(string dataAsText)
    {
        var data = JsonConvert.DeserializeObject<List<ED_PlayersData>>(dataAsText);


        allPlayers.AddRange(data);

        List<ED_PlayersItemModel> models = new List<ED_PlayersItemModel>();

        for (int i = 0; i < data.Count; i++)
        {
            ED_PlayersItemModel model = new ED_PlayersItemModel
            {
                UserId = data[i].UserId,
                Name = data[i].Alias,
                ImageURL = data[i].ImageUrl,
                SortByDate = data[i].OrderByDate
            };

            models.Add(model);
        }

        // No-results shows only when nothing at all has been loaded, not for an empty later page.
        if (allPlayers.Count == 0)
        {
            Screen.ShowNoResults(true);
        }

        if (data.Count != 0)
        {
            OnPreFetchingFinished(models);
            _pageNumber++;
        }
        else
        {
            _Params.totalCapacity = _Params.Data.Count;
        }
    }

    /// <summary>
    /// The models are added to Data before InsertItems so the adapter can read them by index.
    /// Clearing _Fetching lets Update request the next page.
    /// </summary>
    void OnPreFetchingFinished(List<ED_PlayersItemModel> models)
    {
        int prevCount = _Params.Data.Count;
        _Params.Data.AddRange(models);

        InsertItems(prevCount, models.Count);
        _Fetching = false;
    }

    protected override void Update()
    {
        base.Update();

        if (setScroller)
        {
            delay++;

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

        // Stays -1 when nothing is visible, so itemsAfter is then the whole data count.
        int lastVisibleItemIndex = -1;

        if (_VisibleItemsCount > 0)
            lastVisibleItemIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;

        // See how many items are after the last visible item
        int itemsAfter = _Params.Data.Count - (lastVisibleItemIndex + 1);
        if (itemsAfter < _Params.preFetchedItemsCount)
        {
            // Example: with 40 items, preFetchedItemsCount 10 and last visible index 32,
            // itemsAfter is 7, so newCount is min(50, totalCapacity). A capacity of 40 gives 40,
            // so nothing is fetched.
            int newCount = _Params.Data.Count + _Params.preFetchedItemsCount;
            if (_Params.totalCapacity > -1)
                newCount = Mathf.Min(newCount, _Params.totalCapacity);
            if (newCount > _Params.Data.Count)
                GetFromServer();
        }
    }

    protected override ED_PlayersViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_PlayersViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex);

        return instance;
    }

    protected override void UpdateViewsHolder(ED_PlayersViewHolder newOrRecycled)
    {
        ED_PlayersItemModel model = _Params.Data[newOrRecycled.ItemIndex];
        newOrRecycled.UpdateFromModel(model);
    }


    /// <summary>
    /// Writes the scroll position, page counter and every loaded player as JSON, in the shape
    /// GetFromFile deserializes.
    /// </summary>
    internal void SaveData()
    {

        ED_SaveScreenInfo info = new ED_SaveScreenInfo();
        info.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
        info.PageNumber = _pageNumber;
        info.SerializedData = JsonConvert.SerializeObject(allPlayers);

        Screen.ScreenData.Data = JsonConvert.SerializeObject(info);
    }
}


[Serializable]
public class ED_PlayersParams : BaseParamsWithPrefabAndData<ED_PlayersItemModel>
{
    /// <summary>
    /// When fewer than this many items remain after the last visible item, the next page is requested from the server.
    /// </summary>
    public int preFetchedItemsCount;


    /// <summary>
    /// Set to -1 if while fetching <see cref="preFetchedItemsCount"/> items, the adapter shouldn't check for a capacity limit
    /// </summary>
    [Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
    public int totalCapacity;
}
