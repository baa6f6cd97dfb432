using BestHTTP;
using Facebook.Unity;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MyScrollRect;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// Lists the selected player's businesses page by page. Pages come from the server as the user
/// scrolls near the end, or are restored in one go from saved screen data.
/// </summary>
public class ED_PlayerBusinessesScroller : ScrollRectItemsAdapter.SRIA<ED_PlayerBusinessesParams, ED_PlayerBusinessesViewHolder>
{
    /// <summary>
    /// Blocks the prefetch check in Update. It is cleared in OnPreFetchingFinished, and in Update
    /// once the list is scrolled after a failed request; after an empty page no further page is
    /// requested.
    /// </summary>
    bool _Fetching;
    /// <summary>
    /// The scroll position at which a page request failed, or -1.
    /// </summary>
    double failedAt = -1;
    /// <summary>
    /// Index of the next page to request. It advances only when a page returns rows.
    /// </summary>
    int _pageNumber;
    [HideInInspector]
    public ED_ScreenV2 Screen;
    /// <summary>
    /// Never shown. It is only used to measure the height of each row.
    /// </summary>
    ED_PlayerBusinessesViewHolder _PreloadDummyEntry;
    /// <summary>
    /// Raw server rows from every loaded page. SaveData serializes this list, so a restore rebuilds
    /// all pages at once.
    /// </summary>
    private List<myBusinesses> allBusinesses = new List<myBusinesses>();
    private bool isDelay = false;
    /// <summary>
    /// Counts Update calls before a pending restore runs. The restore fires on the third call, once
    /// delayFrames exceeds 2.
    /// </summary>
    int delayFrames = 0;
    /// <summary>
    /// First item index whose size is not yet measured. Rows are only ever appended, so earlier
    /// sizes stay valid.
    /// </summary>
    int lastIndex = 0;

    protected override void Start()
    {
        // Index -1 keeps it apart from every real item index.
        _PreloadDummyEntry = CreateViewsHolder(-1);
        _PreloadDummyEntry.root.name = "ToolEntryDummyItem";
        _PreloadDummyEntry.root.SetParent(_Params.itemPrefab.parent, false); // put it in the same parent as the "real" items so that scaling gets applied consistently(if there is any)
        _PreloadDummyEntry.root.transform.SetPositionAndRotation(_Params.itemPrefab.position, _Params.itemPrefab.rotation); // move it to be on the same position as prefab to give it a chance to reset its transform.localPosition/rotation/scale (if any of those is changed by ToggleActive, it doesn't always reset it)
        // Only the dummy keeps its fitter on (CollectViews turns it off on every holder), so its
        // rect takes the content's preferred height.
        _PreloadDummyEntry.contentSizeFitter.enabled = true;

        base.Start();

        _Fetching = true;

        // Saved screen data means restore instead of fetch. The restore is deferred through Update
        // by isDelay, and _Fetching stays true until then.
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
        {
            isDelay = true;
            _Fetching = true;
            return;
        }

        GetFromServer();
    }

    /// <summary>
    /// Unlike Start, this restores immediately, with no frame delay.
    /// </summary>
    public void Load()
    {
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
        {
            GetFromFile();
            return;
        }

        GetFromServer();
    }

    #region ScrollRectItemsAdapter implementation

    protected override ED_PlayerBusinessesViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_PlayerBusinessesViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex, true, true);

        return instance;
    }

    protected override void UpdateViewsHolder(ED_PlayerBusinessesViewHolder newOrRecycled)
    {
        var model = _Params.Data[newOrRecycled.ItemIndex];
        // Stored so the row's button can report its list index.
        model.itemIndexId = newOrRecycled.ItemIndex;
        newOrRecycled.UpdateFromModel(model);
    }

    protected override void CollectItemsSizes(ItemCountChangeMode changeMode, int count, int indexIfInsertingOrRemoving, ItemsDescriptor itemsDesc)
    {
        base.CollectItemsSizes(changeMode, count, indexIfInsertingOrRemoving, itemsDesc);

        itemsDesc.BeginChangingItemsSizes(lastIndex);
        _PreloadDummyEntry.root.gameObject.SetActive(true);

        for (int i = lastIndex; i < _Params.Data.Count; ++i)
        {
            // This line is the most important and the only must: it updates the entry with the new item
            _PreloadDummyEntry.UpdateFromModel(_Params.Data[i]);

            // First rebuild due to the changed text
            LayoutRebuilder.ForceRebuildLayoutImmediate(_PreloadDummyEntry.root);

            // Actually store the size, in the descriptor we was provided with (indices with which we store the sizes are, by design, staring from 0)
            itemsDesc[i] = _PreloadDummyEntry.root.rect.height;
        }
        // Example: with 20 rows measured and a 20-row page added, rows 20 to 39 are measured and
        // lastIndex becomes 40.
        lastIndex = _Params.Data.Count;
        _PreloadDummyEntry.root.gameObject.SetActive(false);

        itemsDesc.EndChangingItemsSizes();
    }
    #endregion

    protected override void Update()
    {
        base.Update();

        if (isDelay)
        {
            delayFrames++;
            if (delayFrames > 2)
            {
                isDelay = false;
                delayFrames = 0;
                GetFromFile();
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

        // Stays -1 when nothing is visible, so every loaded row counts as remaining.
        int lastVisibleItemIndex = -1;
        if (_VisibleItemsCount > 0)
            lastVisibleItemIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;

        int count = _Params.Data.Count;
        // Example: 40 rows with row 35 last visible gives 4 remaining. With preFetchedItemsCount
        // 10, the next page is requested.
        int remainingItems = count - (lastVisibleItemIndex + 1);
        // If we can't see the <_Params.preFetchedItemsCount> items following the last visible one
        if (remainingItems < _Params.preFetchedItemsCount)
        {
            // Then check if those <_Params.preFetchedItemsCount> items will be over the setting <_Params.totalCapacity>(for the case where it is set)
            int expectedItemsCountAfterPrefetch = _Params.Data.Count + _Params.preFetchedItemsCount;
            // After an empty page, totalCapacity equals Data.Count, so the capped count is never
            // greater and fetching stops.
            if (_Params.totalCapacity > -1)
                expectedItemsCountAfterPrefetch = Mathf.Min(expectedItemsCountAfterPrefetch, _Params.totalCapacity);

            if (expectedItemsCountAfterPrefetch > _Params.Data.Count)
                GetFromServer();
        }
    }

    private void GetFromFile()
    {
        _Fetching = true;

        var savedObject = JsonConvert.DeserializeObject<ED_SaveScreenInfo>(ED_GreedCityManager.ScreenData);

        // LoadData increments _pageNumber, so the saved page number must be assigned after it or
        // it would be overwritten.
        LoadData(savedObject.SerializedData, savedObject.SavedAt);
        _pageNumber = savedObject.PageNumber;
        // Set after the rows are inserted, so the position applies to the full restored content.
        SetVirtualAbstractNormalizedScrollPosition(savedObject.NormalizedScrollPosition, true);
        Screen.EndLoading();
    }

    public void SaveData()
    {
        var data = new ED_SaveScreenInfo();
        data.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
        data.PageNumber = _pageNumber;
        // Raw server rows are saved, not view models, each holding the time left on its countdowns
        // when saved; the restore counts them from SavedAt, so the deadlines stay as they were.
        data.SavedAt = DateTime.Now;
        for (int i = 0; i < allBusinesses.Count; i++)
        {
            allBusinesses[i].UpgradeTime = _Params.Data[i].UpgradeTime - data.SavedAt;
            allBusinesses[i].PurchaseShield = _Params.Data[i].PurchaseFreezeTime - data.SavedAt;
        }
        data.SerializedData = JsonConvert.SerializeObject(allBusinesses);

        Screen.ScreenData.Data = JsonConvert.SerializeObject(data);
    }

    void GetFromServer()
    {
        _Fetching = true;
        Screen.MainMenuBar.StartLoading();

        // Example: page 3 requests API/PlayerBusinesses/{player id}?pageNumber=3.
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL
            + "API/PlayerBusinesses/"
            + ED_GreedCityManager.SelectedPlayer.Id
            + "?pageNumber="
            + _pageNumber), HTTPMethods.Get, (req, response) =>
            {
                // Loading ends here, but _Fetching stays true until the list is scrolled.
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

    void LoadData(string response, DateTime? from = null)
    {
        var businesses = JsonConvert.DeserializeObject<List<myBusinesses>>(response);
        // Added before the view models are built, so SaveData covers every fetched row even if
        // this page is empty.
        allBusinesses.AddRange(businesses);

        List<ED_PlayerBusinessesItemModel> newItems = new List<ED_PlayerBusinessesItemModel>();
        for (int i = 0; i < businesses.Count; i++)
        {
            // The server sends remaining durations. Adding them to the local time at load (or to the
            // time the rows were saved) gives absolute deadlines: a 90-minute shield loaded at 12:00
            // ends at 13:30.
            var model = new ED_PlayerBusinessesItemModel()
            {
                BusinessId = businesses[i].Id,
                BusinessName = businesses[i].Name,
                Location = businesses[i].Location,
                Description = businesses[i].OrderBy,
                isAttackCardEnabled = businesses[i].isAttackCardInPlay,
                isDefenseCardEnabled = businesses[i].isDefenceCardInPlay,
                isRewardCardEnabled = businesses[i].isRewardCardInPlay,
                UpgradeTime = businesses[i].UpgradeTime != null ? ((from ?? DateTime.Now) + businesses[i].UpgradeTime) : null,
                PurchaseFreezeTime = businesses[i].PurchaseShield != null ? ((from ?? DateTime.Now) + businesses[i].PurchaseShield) : null,
                Level = businesses[i].Level.ToString(),
            };

            newItems.Add(model);
        }

        // If this is the first page set then no results were found
        if (allBusinesses.Count == 0) {
            Screen.ShowNoResults(true);
        }
        

        // An empty page marks the end of the list: capacity is pinned to the current count and the
        // page number is not advanced.
        if (businesses.Count != 0)
        {
            OnPreFetchingFinished(newItems);
            _pageNumber++;
        }
        else
        {
            _Params.totalCapacity = _Params.Data.Count;
        }
    }

    void OnPreFetchingFinished(List<ED_PlayerBusinessesItemModel> models)
    {
        // Data must be extended before InsertItems, so the new rows are present when
        // CollectItemsSizes reads _Params.Data from lastIndex.
        int insertCount = models.Count;
        var insertIndex = _Params.Data.Count;

        _Params.Data.AddRange(models);
        this.InsertItems(insertIndex, insertCount, false, true);

        _Fetching = false;
    }
}

[Serializable]
public class ED_PlayerBusinessesParams : BaseParamsWithPrefabAndData<ED_PlayerBusinessesItemModel>
{
    /// <summary>
    /// When fewer unseen rows than this remain after the last visible one, the next page is
    /// requested.
    /// </summary>
    public int preFetchedItemsCount;
    [Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
    public int totalCapacity;
}

public class ED_PlayerBusinessesViewHolder : ScrollRectItemsAdapter.BaseItemViewsHolder
{
    public Text BusinessName;
    public Text BusinessLocation;
    public Text PurchaseFreezeText;
    public Text UpgradeTimeText;
    public Text Description;
    public Text Level;
    public Image Sword;
    public Image Shield;
    public Image Reward;
    public Button button;

    public ED_PlayerBusinessesButton Clicked;

    public ContentSizeFitter contentSizeFitter { get; private set; }

    public override void CollectViews()
    {
        base.CollectViews();

        contentSizeFitter = root.GetComponent<ContentSizeFitter>();
        // Real rows keep their fitter off. Their heights come from the dummy measurement in
        // CollectItemsSizes.
        contentSizeFitter.enabled = false;

        root.GetComponentAtPath("MainPanel/BusinessName", out BusinessName);
        root.GetComponentAtPath("MainPanel/Location", out BusinessLocation);
        root.GetComponentAtPath("MainPanel/PurchaseShield", out PurchaseFreezeText);
        root.GetComponentAtPath("MainPanel/UpgradeTime", out UpgradeTimeText);
        root.GetComponentAtPath("MainPanel/Value", out Description);

        root.GetComponentAtPath("MainPanel/CardIcons/Sword", out Sword);
        root.GetComponentAtPath("MainPanel/CardIcons/Shield", out Shield);
        root.GetComponentAtPath("MainPanel/CardIcons/Reward", out Reward);

        root.GetComponentAtPath("LevelPanel/LevelPanel/LevelNum", out Level);

        // An empty path resolves to a component on the root itself.
        root.GetComponentAtPath("", out Clicked);
    }

    public void UpdateFromModel(ED_PlayerBusinessesItemModel model)
    {
        BusinessName.text = model.BusinessName;
        BusinessLocation.text = model.Location;
        Description.text = model.Description;
        Level.text = model.Level;

        // Holders are recycled, so a text hidden for one row is shown again by UpdateTime when the
        // next row has time left.
        if (model.PurchaseFreezeTime != null)
        {
            var text = UpdateTime(model.PurchaseFreezeTime, PurchaseFreezeText);
            // Null means the time has passed, and UpdateTime has already hidden the text.
            if (text != null)
                PurchaseFreezeText.text = "Purchase Shield: " + text;
        }
        else
        {
            PurchaseFreezeText.gameObject.SetActive(false);
        }

        if (model.UpgradeTime != null)
        {
            var text = UpdateTime(model.UpgradeTime, UpgradeTimeText);
            if (text != null)
                UpgradeTimeText.text = "Upgrade Time: " + text;
        }
        else
        {
            UpgradeTimeText.gameObject.SetActive(false);
        }

        UpdateColor(Reward, model.isRewardCardEnabled);
        UpdateColor(Shield, model.isDefenseCardEnabled);
        UpdateColor(Sword, model.isAttackCardEnabled);

        // Copied on every update because recycled holders must report the row they currently show.
        Clicked.BusinessId = model.BusinessId;
        Clicked.RemainingUpgradeTime = model.UpgradeTime;
        Clicked.RemainingPurchaseFreezeTime = model.PurchaseFreezeTime;
        Clicked.itemIndex = model.itemIndexId;
    }

    void UpdateColor(Image image, bool isEnabled)
    {
        // Alpha 0.9 for cards in play and 0.1 for the rest. Only the alpha differs.
        if (isEnabled)
            image.color = new Color(1f, 1f, 1f, .9f);
        else
            image.color = new Color(1f, 1f, 1f, .1f);
    }

    /// <summary>
    /// Returns the countdown text, or null once expired, and shows or hides the text to match.
    /// Example: 3700 s gives "1 hour, 1m 40s", and 59 s gives "59 seconds".
    /// </summary>
    string UpdateTime(DateTime? time, Text text)
    {
        var remainingtime = new TimeSpan();

        if (time != null)
            remainingtime = time.Value.Subtract(DateTime.Now);

        if (remainingtime.TotalSeconds <= 0)
        {
            time = null;
            text.enabled = false;

            if (text.gameObject.activeSelf)
                text.gameObject.SetActive(false);

            return null;
        }

        text.enabled = true;
        if (!text.gameObject.activeSelf)
            text.gameObject.SetActive(true);

        if (remainingtime.Days > 0)
            return string.Format("{0} {1}, {2}h {3}m {4}s", remainingtime.Days, remainingtime.Days == 1 ? "day" : "days", remainingtime.Hours, remainingtime.Minutes, remainingtime.Seconds);
        else if (remainingtime.Hours >= 1)
            return string.Format("{0} {1}, {2}m {3}s", remainingtime.Hours, remainingtime.Hours == 1 ? "hour" : "hours", remainingtime.Minutes, remainingtime.Seconds);
        else if (remainingtime.Minutes >= 1)
            return string.Format("{0} {1}, {2}s", remainingtime.Minutes, remainingtime.Minutes == 1 ? "minute" : "minutes", remainingtime.Seconds);
        else
            return string.Format("{0} {1}", remainingtime.Seconds, remainingtime.Seconds == 1 ? "second" : "seconds");
    }

}

public class ED_PlayerBusinessesItemModel
{
    public int itemIndexId;

    public int BusinessId;
    public string BusinessName;
    public string Location;
    public string Description;
    public DateTime? PurchaseFreezeTime;
    public DateTime? UpgradeTime;
    public bool isAttackCardEnabled;
    public bool isDefenseCardEnabled;
    public bool isRewardCardEnabled;
    public string Level;

    #region data-like properties

    // Useful in async scenarios: before executing a task which changes the size this model is associated with,
    // you would set this field to true and when the size changes is actually effective and the views are refreshed,
    // set this back to false
    // * We kept simple bool instead of having a counter of pending changes because having done 2 changes back-to-back (eg. awaited calls)
    // you need to take into account both new sizes to know what the visual state of the underlying view is at one certain point

    public bool HasPendingVisualSizeChange { get; set; }

    public ED_PlayerBusinessesItemModel()
    {
        HasPendingVisualSizeChange = true;
    }

    #endregion
}
/// <summary>
/// Shape of one server row. A null PurchaseShield or UpgradeTime means no countdown for that row.
/// </summary>
public class myBusinesses
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Location { get; set; }
    public string OrderBy { get; set; }
    public string Stats { get; set; }
    public string Country { get; set; }
    public bool isAttackCardInPlay { get; set; }
    public bool isDefenceCardInPlay { get; set; }
    public bool isRewardCardInPlay { get; set; }
    public int Level { get; set; }
    public TimeSpan? PurchaseShield { get; set; }
    public TimeSpan? UpgradeTime { get; set; }
}
