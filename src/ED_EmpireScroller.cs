using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BestHTTP;
using Firebase.Analytics;
using Newtonsoft.Json;
using frame8.Logic.Misc.Visual.UI.MyScrollView;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Other;
using frame8.ScrollRectItemsAdapter.Util;

public class ED_EmpireScroller : frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.SRIA<ED_MyBusinessParams, ED_MyBusinessViewsHolder>
{
	private bool _Fetching;
	private int _pageNumber;
	// The scroll position at which a page request failed, or -1 (see Update).
	private double failedAt = -1;
	private List<myBusinesses> allBusinesses = new List<myBusinesses>();
	private bool isDelay = false;
	private int delayFrames = 0;
	private ED_MyBusinessViewsHolder _PreloadDummyEntry;
	private int lastIndex = 0;
	[HideInInspector] public ED_ScreenV2 Screen;

	/// <summary>
	/// Builds a hidden dummy row used only to measure item heights. It has index -1, so it never
	/// maps to an entry in Data.
	/// </summary>
	protected override void Start()
	{
		// Calling this initializes internal stuff and CreateViews() is called implicitly
		_PreloadDummyEntry = CreateViewsHolder(-1);
		_PreloadDummyEntry.root.name = "ToolEntryDummyItem";
		// This is necessary to notify the layout system of the new object, in order for the size of the root to be taken into account (for example, for a vertical group layout to adapt its height)
		_PreloadDummyEntry.root.SetParent(_Params.itemPrefab.parent, false);
		// The dummy takes the prefab's parent and pose so its measured layout matches a real
		// row's.
		_PreloadDummyEntry.root.transform.SetPositionAndRotation(_Params.itemPrefab.position, _Params.itemPrefab.rotation);
		// Only the dummy keeps its ContentSizeFitter on; CollectViews switches it off for every
		// row it creates.
		_PreloadDummyEntry.contentSizeFitter.enabled = true;

		base.Start();
		_Fetching = false;

		// With saved screen data, marking a fetch in progress keeps Update from requesting page 0
		// before the saved state is restored.
		if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
		{
			isDelay = true;
			_Fetching = true;		
		}
		else
			GetFromServer();
	}

	protected override ED_MyBusinessViewsHolder CreateViewsHolder(int itemIndex)
	{
		var instance = new ED_MyBusinessViewsHolder();
		instance.Init(_Params.itemPrefab, itemIndex, isPreActivated: true, makeNewPrefabInstanceActiveByDefault: true);
	
		return instance;
	}

	/// <summary>
	/// Stores the row's index on the model so the click handler can report which item was tapped.
	/// </summary>
	protected override void UpdateViewsHolder(ED_MyBusinessViewsHolder newOrRecycled)
	{
		var model = _Params.Data[newOrRecycled.ItemIndex];
		model.itemIndexId = newOrRecycled.ItemIndex;
		newOrRecycled.UpdateFromModel(model);
	}

	protected override void CollectItemsSizes(ItemCountChangeMode changeMode, int count, int indexIfInsertingOrRemoving, ItemsDescriptor itemsDesc)
	{
		base.CollectItemsSizes(changeMode, count, indexIfInsertingOrRemoving, itemsDesc);
		
		// Only items from lastIndex onward are measured, so earlier rows keep their sizes. For
		// example, with 20 items already sized and 10 appended, only indices 20 to 29 are rebuilt
		// and measured.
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
		// The restore runs on the third Update call after Start, not in Start itself.
		if (isDelay) {
			delayFrames++;
			if (delayFrames > 2) {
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
		if (_Fetching)
			return;

		// Assuming that the Item Prefab inside the scene is sensibly put at the end of the content:
		// it's good to know that the exact item at the specified index will be the first item from the bottom
		int mostBottomItemIndex = -1;
		if (_VisibleItemsCount > 0)
			mostBottomItemIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;

		// If it's at the end of the list, then we're close to the end of the content (last item)
		var distFromEnd = _Params.Data.Count - (mostBottomItemIndex + 1);

		if (distFromEnd < _Params.preFetchedItemsCount)
		{
			int totalPossiblyAfterAdd = _Params.Data.Count + _Params.preFetchedItemsCount;
			// A totalCapacity of -1 means no limit. Once an empty page sets it to Data.Count, this
			// minimum never exceeds Data.Count, so fetching stops.
			if (_Params.totalCapacity > -1)
				totalPossiblyAfterAdd = Mathf.Min(totalPossiblyAfterAdd, _Params.totalCapacity);
			if (totalPossiblyAfterAdd > _Params.Data.Count)
				GetFromServer();
		}
	}

	void GetFromFile()
	{
		_Fetching = true;

		var savedInfo = JsonConvert.DeserializeObject<ED_SaveScreenInfo>(ED_GreedCityManager.ScreenData);
        
		// Items must exist before the scroll position is restored. _pageNumber is set afterwards
		// because LoadData increments it.
		LoadData(savedInfo.SerializedData, savedInfo.SavedAt);
		_pageNumber = savedInfo.PageNumber;
		SetVirtualAbstractNormalizedScrollPosition(savedInfo.NormalizedScrollPosition, true);

		Screen.EndLoading();
	}

	public void SaveData()
	{
		var screenInfo = new ED_SaveScreenInfo();
		screenInfo.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
		screenInfo.PageNumber = _pageNumber;
		// The raw server list is saved, not the models, so a restore rebuilds models through
		// LoadData; each row holds the time left on its countdowns when saved, counted from SavedAt.
		screenInfo.SavedAt = DateTime.Now;
		for (int i = 0; i < allBusinesses.Count; i++)
		{
			allBusinesses[i].UpgradeTime = _Params.Data[i].UpgradeTime - screenInfo.SavedAt;
			allBusinesses[i].PurchaseShield = _Params.Data[i].PurchaseFreezeTime - screenInfo.SavedAt;
		}
		screenInfo.SerializedData = JsonConvert.SerializeObject(allBusinesses);
		Screen.ScreenData.Data = JsonConvert.SerializeObject(screenInfo);
	}

	void GetFromServer()
	{
		_Fetching = true;
		Screen.MainMenuBar.StartLoading();

		// The page number is read when the request is built, and it only advances after a
		// non-empty page loads.
		HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/myEmpire/" + ED_GreedCityManager.Params["EmpireId"] + "?pageNumber=" + _pageNumber), HTTPMethods.Get, (req, response) =>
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

		ED_Helper.HttpInfoAuthorized(request, 3);
	}

	private List<myBusinesses> LoadData(string response, DateTime? from = null)
	{
		var businesses = JsonConvert.DeserializeObject<List<myBusinesses>>(response);
        
		allBusinesses.AddRange(businesses);

		var models = new List<ED_MyBusinessItemModel>();
		for (int i = 0; i < businesses.Count; i++)
		{
			var model = new ED_MyBusinessItemModel
			{
                BusinessId = businesses[i].Id,
				BusinessName = businesses[i].Name,
				Location = businesses[i].Location,
				Description = businesses[i].OrderBy,
				isAttackCardEnabled = businesses[i].isAttackCardInPlay,
				isDefenseCardEnabled = businesses[i].isDefenceCardInPlay,
				isRewardCardEnabled = businesses[i].isRewardCardInPlay
			};
			
			// A remaining duration from the server becomes a local deadline at load time; on a
			// restore it counts from the time the rows were saved.
			model.UpgradeTime = businesses[i].UpgradeTime == null ? (DateTime?) null : (from ?? DateTime.Now) + businesses[i].UpgradeTime;
			model.PurchaseFreezeTime = businesses[i].PurchaseShield == null ? (DateTime?) null : (from ?? DateTime.Now) + businesses[i].PurchaseShield;
			model.Level = businesses[i].Level.ToString();

			models.Add(model);
		}

		// An empty page leaves _Fetching set and caps totalCapacity, so no further pages are
		// requested.
		if(businesses.Count != 0)
		{
			OnPreFetchingFinished(models);
			_pageNumber++;
		}
		else
		{
		    _Params.totalCapacity = _Params.Data.Count;
		}
        

	    // Checks the accumulated list, not this page, so an empty final page does not show "no
	    // results" when earlier pages had items.
	    if(allBusinesses.Count==0)
	        Screen.NoResults.SetActive(true);
	    else
	        Screen.NoResults.SetActive(false);

		return businesses;
	}

	void OnPreFetchingFinished(List<ED_MyBusinessItemModel> models)
	{
		int count = _Params.Data.Count;
		_Params.Data.AddRange(models);
		// The insert position is the count taken before AddRange, so new rows are appended after
		// the existing ones.
		InsertItems(count, models.Count, false, true);
		_Fetching = false;
	}
}

public class ED_MyBusinessViewsHolder : BaseItemViewsHolder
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
	public ED_BusinessClicked Clicked;

	public ContentSizeFitter contentSizeFitter { get; private set; }

	public override void CollectViews()
	{
		base.CollectViews();

		contentSizeFitter = root.GetComponent<ContentSizeFitter>();
		// 1st is best done manually, to avoid enabling all the CSFs for all items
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
		root.GetComponentAtPath("", out Clicked);
	}

	public void UpdateFromModel(ED_MyBusinessItemModel model)
	{
		BusinessName.text = model.BusinessName;
		BusinessLocation.text = model.Location;
		Description.text = model.Description;
		Level.text = model.Level;

		if (model.PurchaseFreezeTime != null)
		{
			var remTime = UpdateTime(model.PurchaseFreezeTime, PurchaseFreezeText);
			if (remTime != null)
			{
				PurchaseFreezeText.text = "Purchase Shield: " + remTime;
			}
		}
		else {
			PurchaseFreezeText.gameObject.SetActive(false);
		}

		if (model.UpgradeTime != null)
		{
			var remTime = UpdateTime(model.UpgradeTime, UpgradeTimeText);
			if (remTime != null)
			{
				UpgradeTimeText.text = "Upgrade Time: " + remTime;
			}
		}
		else {
			UpgradeTimeText.gameObject.SetActive(false);
		}

		UpdateColor(Reward, model.isRewardCardEnabled);
		UpdateColor(Shield, model.isDefenseCardEnabled);
		UpdateColor(Sword, model.isAttackCardEnabled);

		Clicked.BusinessId = model.BusinessId;
		Clicked.RemainingUpgradeTime = model.UpgradeTime;
		Clicked.RemainingPurchaseFreezeTime = model.PurchaseFreezeTime;
		Clicked.itemIndex = model.itemIndexId;
	}

	private void UpdateColor(Image image, bool isEnabled)
	{
		// Inactive card icons are dimmed by alpha rather than hidden, which keeps the icon row's
		// layout fixed.
		if (isEnabled)
			image.color = new Color(1, 1, 1, 0.9f);
		else
			image.color = new Color(1, 1, 1, 0.1f);
	}

	private string UpdateTime(DateTime? time, Text text)
	{
		var remTime = new TimeSpan();

		if (time != null)
			remTime = time.Value.Subtract(DateTime.Now);

		// A missing or elapsed deadline hides the text and returns null, so the caller leaves the
		// label text unchanged.
		if (remTime.TotalSeconds <= 0)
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

		// Shows only the units from the largest nonzero one down. Example: 90061 seconds gives "1
		// day, 1h 1m 1s", and 61 seconds gives "1 minute, 1s".
		if (remTime.Days > 0)
			return string.Format("{0} {1}, {2}h {3}m {4}s", remTime.Days, remTime.Days == 1 ? "day" : "days", remTime.Hours, remTime.Minutes, remTime.Seconds);

		if (remTime.Hours >= 1)
			return string.Format("{0} {1}, {2}m {3}s", remTime.Hours, remTime.Hours == 1 ? "hour" : "hours", remTime.Minutes, remTime.Seconds);

		if (remTime.Minutes >= 1)
			return string.Format("{0} {1}, {2}s", remTime.Minutes, remTime.Minutes == 1 ? "minute" : "minutes", remTime.Seconds);

		return string.Format("{0} {1}", remTime.Seconds, remTime.Seconds == 1 ? "second" : "seconds");
	}
}

[Serializable]
public class ED_MyBusinessParams : BaseParamsWithPrefabAndData<ED_MyBusinessItemModel>
{
	public int preFetchedItemsCount;
	[Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
	/// <summary>When the <see cref="SRIA{TParams, TItemViewsHolder}.Data"/>.Count will reach this number, the <see cref="ED_EmpireScroller.Update"/> method will stop fetching new items</summary>
	public int totalCapacity;
}

public class ED_MyBusinessItemModel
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

	public bool HasPendingVisualSizeChange { get; set; }

	public ED_MyBusinessItemModel()
	{
		HasPendingVisualSizeChange = true;
	}
}
