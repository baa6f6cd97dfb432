/*
 * Shows a paged, virtualized list of notifications and loads further pages from the server as the
 * user nears the end of the list. Start does one of two things: it defers a restore from saved
 * screen data, which Update runs a few frames later, or it requests the first page. Each page goes
 * through LoadData, which keeps the raw entries for SaveData, maps them to item models and appends
 * them through OnPreFetchingFinished. The _Fetching flag is shared by all these paths. It blocks
 * new requests while one is pending, after a failure until the list scrolls, and after an empty
 * page. Item heights are measured once per item on a hidden dummy entry.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using BestHTTP;
using frame8.ScrollRectItemsAdapter.Util;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;
using UnityEngine.UI;

public class ED_NotificationsScroller : SRIA<ED_NotificationsParams, ED_NotificationsViewsHolder>
{
	/// <summary>
	/// True while a page is being requested or restored; Update skips its end-of-list check while
	/// it is set.
	/// </summary>
	bool _Fetching;
	/// <summary>
	/// Page index sent with the next request. It is raised after each non-empty page and replaced
	/// by the saved value on restore.
	/// </summary>
	int _pageNumber;
	// The scroll position at which a page request failed, or -1 (see Update).
	double failedAt = -1;
    /// <summary>
    /// Hidden entry used only to measure item heights in CollectItemsSizes; it is created with
    /// index -1, so it is not bound to a list position.
    /// </summary>
    ED_NotificationsViewsHolder _PreloadDummyEntry;

	[HideInInspector]
	public ED_ScreenV2 Screen;

	protected override void Start()
	{
		// Built from the item prefab and placed under the prefab's parent, so it is laid out like
		// real rows. Its size fitter is enabled so that a rebuild gives the content's own height.
		_PreloadDummyEntry = CreateViewsHolder(-1);
		_PreloadDummyEntry.root.name = "ToolEntryDummyItem";
		_PreloadDummyEntry.root.SetParent(_Params.itemPrefab.parent, false);
		_PreloadDummyEntry.root.transform.SetPositionAndRotation(_Params.itemPrefab.position, _Params.itemPrefab.rotation);
		_PreloadDummyEntry.contentSizeFitter.enabled = true;

        base.Start();
        _Fetching = false;
        // With saved screen data, the restore waits for Update. _Fetching is set meanwhile so that
        // no server page is requested before the restore runs.
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
        {
            isDelay = true;
            _Fetching = true;
        }
        else
            GetFromServer();
	}

    protected override ED_NotificationsViewsHolder CreateViewsHolder(int itemIndex)
	{
		var instance = new ED_NotificationsViewsHolder();
		instance.Init(_Params.itemPrefab, itemIndex);

		return instance;
	}

	protected override void UpdateViewsHolder(ED_NotificationsViewsHolder newOrRecycled)
	{
		// Writes the row's current list index onto the model before binding it.
		var model = _Params.Data[newOrRecycled.ItemIndex];
        model.itemIndexId = newOrRecycled.ItemIndex;
        // This is called just before the item is displayed (just after it has been recycled or newly created)
        newOrRecycled.UpdateFromModel(model);
	}

	protected override void CollectItemsSizes(ItemCountChangeMode changeMode, int count, int indexIfInsertingOrRemoving, ItemsDescriptor itemsDesc)
	{
        base.CollectItemsSizes(changeMode, count, indexIfInsertingOrRemoving, itemsDesc);
        // Only items from lastIndex on are measured, because earlier items already have sizes. For
        // example, with lastIndex 10 and 20 items, indexes 10 to 19 are measured and lastIndex
        // becomes 20.
        itemsDesc.BeginChangingItemsSizes(lastIndex);

        _PreloadDummyEntry.root.gameObject.SetActive(true);
        for (int i = lastIndex; i < _Params.Data.Count; ++i)
        {
            _PreloadDummyEntry.UpdateFromModel(_Params.Data[i]);
            // Forces layout and the size fitter to run now, so rect.height reflects this model's
            // text when it is read.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_PreloadDummyEntry.root);
            itemsDesc[i] = _PreloadDummyEntry.root.rect.height;
        }
        lastIndex = _Params.Data.Count;
        _PreloadDummyEntry.root.gameObject.SetActive(false);
        itemsDesc.EndChangingItemsSizes();
    }
    /// <summary>
    /// Every notification received so far, in arrival order, kept so SaveData can store them.
    /// </summary>
    List<NotificationsV2> allNotifications = new List<NotificationsV2>();
    /// <summary>
    /// isDelay and delayFrames count frames before a deferred restore from saved data.
    /// </summary>
    bool isDelay = false;
    int delayFrames = 0;
    /// <summary>
    /// Number of leading items whose sizes are already collected.
    /// </summary>
    int lastIndex = 0;
    protected override void Update()
    {
        if (isDelay)
        {
            delayFrames++;
            // GetFromFile runs on the third Update after Start set isDelay.
            if (delayFrames > 2)
            {
                isDelay = false;
                delayFrames = 0;
                GetFromFile();
            }
        }
        base.Update();
        // After a failed page request the flag is kept until the list is scrolled, so the page is
        // asked again then and a failing server is not asked in every frame.
        if (failedAt >= 0 && failedAt != GetVirtualAbstractNormalizedScrollPosition())
        {
            failedAt = -1;
            _Fetching = false;
        }
        if (_Fetching) // this simple check-flag is sufficient to ensure we won't request new data twice
            return;

        // See how many items are missing towards the end of the list
        int maxVisibleItemIndex = -1;
        if (_VisibleItemsCount > 0)
            maxVisibleItemIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;
        // For example, with 20 items and index 14 as the last visible one, 5 remain. With
        // preFetchedItemsCount 10 that is below the threshold, so a page is wanted.
        int remainingItemsCountTowardsEnd = _Params.Data.Count - (maxVisibleItemIndex + 1);

        // If it's less than a threshold, request a new batch
        if (remainingItemsCountTowardsEnd < _Params.preFetchedItemsCount)
        {
            // total number we need
            int expectedCount = _Params.Data.Count + _Params.preFetchedItemsCount;
            // A request goes out only if this exceeds the current count. After an empty page,
            // totalCapacity equals Data.Count, so min(30, 20) = 20 is not above 20 and nothing
            // more is asked for.
            int dontExceedCount = expectedCount;
            if (_Params.totalCapacity > -1) // if capacity is limited
                dontExceedCount = Mathf.Min(dontExceedCount, _Params.totalCapacity); // don't exceed it

            if (dontExceedCount > _Params.Data.Count)
            {
                GetFromServer();
            }
        }
    }

    private void GetFromFile()
    {
        _Fetching = true;
        // The stored raw entries are replayed through LoadData. The page number is set afterwards
        // so that the saved value replaces the increment LoadData made.
        ED_SaveScreenInfo SaveScreenData = JsonConvert.DeserializeObject<ED_SaveScreenInfo>(ED_GreedCityManager.ScreenData);
        LoadData(SaveScreenData.SerializedData);
        _pageNumber = SaveScreenData.PageNumber;
        SetVirtualAbstractNormalizedScrollPosition(SaveScreenData.NormalizedScrollPosition);
        Screen.EndLoading();
    }

    public void SaveData()
    {
        ED_SaveScreenInfo SaveScreenData = new ED_SaveScreenInfo();
        SaveScreenData.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
        SaveScreenData.PageNumber = _pageNumber;
        // Raw server entries are saved rather than item models, so GetFromFile can feed them back
        // through LoadData unchanged.
        SaveScreenData.SerializedData = JsonConvert.SerializeObject(allNotifications);
        Screen.ScreenData.Data = JsonConvert.SerializeObject(SaveScreenData);
    }


    void GetFromServer()
    {
        _Fetching = true;
        Screen.MainMenuBar.StartLoading();
        var request = new HTTPRequest(new Uri(ED_Globals.GreedURL + $"API/Notifications/?pageNumber={_pageNumber}"), HTTPMethods.Get, (req, response) =>
        {
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                // _Fetching stays set on failure. The recorded scroll position lets Update clear
                // the flag only once the list has moved.
                failedAt = GetVirtualAbstractNormalizedScrollPosition();
                Screen.EndLoading();
                return;
            }
            LoadData(response.DataAsText);

        Screen.EndLoading();
        });
        ED_Helper.HttpInfoAuthorized(request, 2);
    }

    private List<NotificationsV2> LoadData(string response)
    {
        var notifications = JsonConvert.DeserializeObject<List<NotificationsV2>>(response);
        allNotifications.AddRange(notifications);
        List<ED_NotificationsItemModel> models = new List<ED_NotificationsItemModel>();
        for (int i = 0; i < notifications.Count; i++)
        {
            ED_NotificationsItemModel data = new ED_NotificationsItemModel()
            {
                UserId = notifications[i].UserId,
                Alias = notifications[i].Alias,
                ImageURL = notifications[i].Thumbnail,
                DateNotified = notifications[i].DateTime,
                Message = notifications[i].Message,
                TypeId = notifications[i].TypeId,
                TransactionId = notifications[i].TransactionId,
                hasRead = notifications[i].hasRead,
            };
            models.Add(data);
        }

        // An empty page fixes totalCapacity at the current count and leaves _Fetching set, so
        // Update asks for no further pages. The page number advances only on a non-empty page.
        if (notifications.Count != 0)
        {
            OnPreFetchingFinished(models);
            _pageNumber++;
        }
        else
        {
            _Params.totalCapacity = _Params.Data.Count;
        }
        // NoResults depends on all entries received, not on this page, so an empty later page
        // keeps it hidden.
        if (allNotifications.Count == 0)
            Screen.NoResults.SetActive(true);
        else
            Screen.NoResults.SetActive(false);
        return notifications;
    }

    void OnPreFetchingFinished(List<ED_NotificationsItemModel> models)
    {
        int _previousDataCount = _Params.Data.Count;
        _Params.Data.AddRange(models);
        
        // Data is appended before InsertItems so the new indexes already have models when the
        // adapter handles them.
        InsertItems(_previousDataCount, models.Count);
        // Clearing the flag lets Update request the next page once the user nears the end again.
        _Fetching = false;
    }
}
