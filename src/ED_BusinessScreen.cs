/*
 * Shows one business as a scrolling list of rows, plus three fading tabs for profile, cards and
 * history. Start either fetches the business JSON through GetBusiness or renders the JSON already
 * cached in ED_GreedCityManager.ScreenData. OnRequestFinished stores fresh JSON in that shared
 * string and calls LoadData, which deserializes it into BusinessV4 and rebuilds every row. Tab
 * buttons and the horizontal swipes read in Update set selectedTab, and Update then fades each
 * CanvasGroup toward shown or hidden on every frame. Refresh fetches the business again and
 * restarts the sibling ED_BusinessCardScreen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ForestOfChaosLib;
using System.Globalization;
using BestHTTP;
using Newtonsoft.Json;

public class ED_BusinessScreen : ED_LongListScreen
{
	public ED_BusinessHistoryScreen HistoryScreen;

	[Header("Business Info")]
	public Text BusinessName;
	public Text BusinessType;
	public Image Icon;
	public ED_LoadingSpinAnim SpinAnim;

	[Header("BACKGROUND IMAGES")]
	public Image Background;
	public Sprite Coffee;
	public Sprite Stadium;
	
	[Header("PREFABS")]
	public ED_CellView Map;
	public ED_CellView Info;
	public ED_CellView PrefabHeader;
	public ED_CellView BusinessButtonPrefab;
	public ED_CellView RewardPrefab;
	public ED_CellView RewardCardPrefab;

	[Header("ICONS")]
	

	public Sprite StockIcon;
	public Sprite FollowersIcon;
	public Sprite ProfitIcon;
	public Sprite DaysOldIcon;
	public Sprite TotalCheckinsIcon;
	public Sprite WorldRankIcon;
	public Sprite DiamondIcon;
	public Sprite MoneyIcon;
	public Sprite LevelIcon;
	public Sprite CustomersIcon;
	public Sprite BusinessIcon;
	public Sprite OwnerIcon;

	[Header("CATEGORY ICONS")]
	public ED_CategoryIcons CategoryIcons;

	[Header("TABS")]
	public Image ProfileImage;
	public Image CardImage;
	public Image HistoryImage;
	public CanvasGroup ProfileCanvas;
	public CanvasGroup CardsCanvas;
	public CanvasGroup HistoryCanvas;

	[HideInInspector]
	public bool RefreshBusinessInfo = false;

	public GameObject EditButton;

	protected override void Start ()
	{
		base.Start ();

		BusinessName.text = "";
		BusinessType.text = "";
		Icon.enabled = false;

		// ScreenData holds this screen's identity and the selected business id and name, and
		// LoadData hands the same object to the map row.
		ScreenData = new ScreenStack ();
		ScreenData.Screen = ScreenName.BusinessMain;
		ScreenData.SelectedBusiness.Id = ED_GreedCityManager.SelectedBusiness.Id;
		ScreenData.SelectedBusiness.Name = ED_GreedCityManager.SelectedBusiness.Name;

		Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen ("Business", "Business Screen");

		// Coffee is the default backdrop. LoadData only switches it to Stadium for the stadium
		// subcategories and never switches it back.
		Background.sprite = Coffee;

		EditButton.SetActive (false);
		TopMenuBar.StartLoading ();
		// Both branches end in LoadData, which stops the top bar loading started just above; an
		// empty cache means the business must be fetched first.
		if (string.IsNullOrEmpty (ED_GreedCityManager.ScreenData))
			GetBusiness (ED_GreedCityManager.SelectedBusiness.Id);
		else
			LoadData ();
	
		// Cards and history start fully transparent so the first Update, with selectedTab at its
		// default ProfileTab, deactivates those canvases.
		CardsCanvas.alpha = 0;
		HistoryCanvas.alpha = 0;
	}

	private ED_BusinessCardScreen cardScreen;
	protected override void Awake ()
	{
		base.Awake();

		// Refresh depends on this cached component, which must sit on the same GameObject or
		// cardScreen stays null.
		cardScreen = GetComponent<ED_BusinessCardScreen> ();
	}

	/// <summary>
	/// Fetches the selected business again and restarts the card screen; when the response arrives,
	/// the cached JSON is replaced and LoadData rebuilds the list.
	/// </summary>
	public override void Refresh ()
	{
		if (RefreshBusinessInfo)
			RefreshBusinessInfo = false;

		GetBusiness (ED_GreedCityManager.SelectedBusiness.Id);
		cardScreen.RefreshStart ();
	}
	
	/// <summary>
	/// Stores the card info in ScreenData.Params under a fixed key.
	/// </summary>
	public void UpdateScreenData(string info)
	{    
		ScreenData.Params.Add ("BusinessCardInfo", info);
	}

	/// <summary>
	/// Toggles the main menu bar spinner, which is separate from the top bar spinner that Start and
	/// LoadData drive.
	/// </summary>
	public void Loading (bool isLoading)
	{
		if (isLoading)
			MainMenuBar.StartLoading ();
		else 
			MainMenuBar.EndLoading ();
	}

	private void GetBusiness(int businessId)
	{
		// Coordinates are formatted with the invariant culture so the query always uses a period
		// as the decimal separator, e.g. 51.5 stays "51.5" instead of "51,5" under a comma locale.
		var request = new BestHTTP.HTTPRequest(new Uri (ED_Globals.GreedURL + "API/Business/" + businessId + "?longitude=" + ED_GreedCityManager.Longitude.ToString(CultureInfo.InvariantCulture) + "&latitude=" + ED_GreedCityManager.Latitude.ToString(CultureInfo.InvariantCulture)), 
			BestHTTP.HTTPMethods.Get, OnRequestFinished);

		// The request is built with OnRequestFinished as its callback and handed to
		// ED_Helper.HttpInfoAuthorized; this method does not send it itself.
		ED_Helper.HttpInfoAuthorized (request);
	}
		
	
	private void OnRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
	{
		// FinishedLoading is called before any check, so it runs on every path, including null and
		// failed responses. A null response returns right after it, and a failed one only logs its
		// body.
		FinishedLoading ();

		if (response == null)
		{
			return;
		}
		
		if (!response.IsSuccess)
		{
			Debug.Log ("RESPONSE: " + response.DataAsText);
		}

		// The JSON is cached in ED_GreedCityManager.ScreenData before parsing, so the next Start
		// reuses it instead of fetching. A parse or build error is logged and the cache emptied, so
		// the next Start fetches again.
		if (response.IsSuccess)
		{
			try
			{
				ED_GreedCityManager.ScreenData = response.DataAsText;
				LoadData ();
			}
			catch (Exception ex)
			{
				Debug.Log("ERROR: " + ex.Message);
				ED_GreedCityManager.ScreenData = null;
			}
		}
	}


	/// <summary>
	/// Rebuilds the whole list from the JSON in ED_GreedCityManager.ScreenData, and rows appear in
	/// the order AddRow is called. Any deserialization or null-member exception reaches the caller;
	/// in OnRequestFinished, that caller clears the cache.
	/// </summary>
	private void LoadData()
	{
		EditButton.SetActive (true);
		TopMenuBar.EndLoading();
		BusinessV4 businessInfo = JsonConvert.DeserializeObject<BusinessV4> (ED_GreedCityManager.ScreenData);

		// The scroll position is saved before Clear and restored after ReloadScroller, so a
		// refresh does not jump back to the top.
		float prevScrollPosition = list.Scroller.ScrollPosition;
		list.Data.Clear ();

		ED_GreedCityManager.SelectedBusiness.Name = businessInfo.BusinessName;
		BusinessName.text = businessInfo.BusinessName;
		BusinessType.text = businessInfo.BusinessType;

		#region Map and owner

		ED_MapRowItem mapRowItem = new ED_MapRowItem ();
		mapRowItem.ScreenData = ScreenData;
		mapRowItem.Prefab = Map;

		// Each case sets a base sprite, and later ifs override it by subcategory, e.g. category 6
		// with subcategory 122 gets TransportHotel. A CategoryId outside 1 to 7 keeps whatever
		// sprite Icon already has, but the icon is still enabled below.
		switch (businessInfo.CategoryId) {
		case 1:
			if (businessInfo.SubCategoryId == 2)
				Icon.sprite = CategoryIcons.FoodCafe;
			else
				Icon.sprite = CategoryIcons.FoodRestaurant;
			break;
		case 2:
			Icon.sprite = CategoryIcons.ShopsStores;
			if (businessInfo.SubCategoryId == 16)
				Icon.sprite = CategoryIcons.ShopsGym;
			if (businessInfo.SubCategoryId == 15)
				Icon.sprite = CategoryIcons.ShopsBanking;
			break;
		case 3:
			Icon.sprite = CategoryIcons.NightlifeBars;
			if (businessInfo.SubCategoryId == 73)
				Icon.sprite = CategoryIcons.NightlifeClubs;
			if (businessInfo.SubCategoryId == 81)
				Icon.sprite = CategoryIcons.NightlifeClubs;
			break;
		case 4:
			Icon.sprite = CategoryIcons.Education;
			break;
		case 5:
			Icon.sprite = CategoryIcons.ProfessionalOffice;
			if (businessInfo.SubCategoryId == 115)
				Icon.sprite = CategoryIcons.ProfessionalHospital;
			if (businessInfo.SubCategoryId == 119)
				Icon.sprite = CategoryIcons.ProfessionalLandmark;
			break;
		case 6:
			Icon.sprite = CategoryIcons.TransportTrains;
			if (businessInfo.SubCategoryId == 130)
				Icon.sprite = CategoryIcons.TransportAirport;
			if (businessInfo.SubCategoryId == 128)
				Icon.sprite = CategoryIcons.TransportBus;
			if (businessInfo.SubCategoryId >= 120 && businessInfo.SubCategoryId <= 124)
				Icon.sprite = CategoryIcons.TransportHotel;
			break;
		case 7:
			Icon.sprite = CategoryIcons.ArtsTheater;
			if (businessInfo.SubCategoryId == 140 || businessInfo.SubCategoryId == 141 || businessInfo.SubCategoryId == 142)
				Icon.sprite = CategoryIcons.ArtsMovies;
			if (businessInfo.SubCategoryId >= 156 && businessInfo.SubCategoryId <= 163) {
				Icon.sprite = CategoryIcons.ArtsStadium;
				Background.sprite = Stadium;
			}
			break;
		}
		Icon.enabled = true;
		SpinAnim.isEnabled = false;

		mapRowItem.Longitude = businessInfo.Longitude;
		mapRowItem.Latitude = businessInfo.Latitude;
		mapRowItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;

		mapRowItem.Alias = businessInfo.Owner.Alias;

		if (businessInfo.Owner.ImageURL != null)
		{
			// A 128x128 texture goes to the row at once and rides on request.Tag to
			// ED_Helper.ImageDownloaded, so the row already holds the object that the download
			// callback receives.
			mapRowItem.Texture = new Texture2D(128,128);

			HTTPRequest request = new HTTPRequest(new Uri(businessInfo.Owner.ImageURL), ED_Helper.ImageDownloaded);
			request.Tag = mapRowItem.Texture;
			request.Send();
		}
		mapRowItem.LocationName = businessInfo.LocationName + Environment.NewLine + businessInfo.LocationCountryName;

		mapRowItem.OwnerId = businessInfo.Owner.UserId;

		// isFounder is checked last, so the founder text wins when both flags are set, and
		// OwnerSince stays unset when neither is. The date is turned into local time and written
		// as day, abbreviated month and four-digit year in the invariant culture.
		if (businessInfo.Owner.isOwner)
			mapRowItem.OwnerSince = string.Format(Language.Get("OwnerSince", "BUSINESS"),businessInfo.Owner.OwnedSince
				.ToLocalTime().ToString("d MMM yyyy",CultureInfo.InvariantCulture));
		if (businessInfo.Owner.isFounder)
			mapRowItem.OwnerSince = string.Format(Language.Get("OwnerFounderSince", "BUSINESS"),businessInfo.Owner.OwnedSince
				.ToLocalTime().ToString("d MMM yyyy",CultureInfo.InvariantCulture));
		
		list.AddRow (mapRowItem);

		#endregion

		#region Value row

		ED_BusinessButtonRowItem valueButtonItem = new ED_BusinessButtonRowItem ();
		valueButtonItem.Screen = this;
		valueButtonItem.GoToScreen = ScreenName.BusinessPurchase;

		// The owner sees a selling price without tax. Anyone else sees a purchase price whose tax
		// note shows TaxPercentage as a percent, e.g. 0.15 becomes 15.
		if (businessInfo.Owner.UserId == ED_GreedCityManager.Player.Id)
		{
			valueButtonItem.ButtonName = Language.Get("SellingPrice", "BUSINESS");
			valueButtonItem.Description = Language.Get("ExcludingTax", "BUSINESS");
		}
		else 
		{
			valueButtonItem.ButtonName = Language.Get("Purchase", "BUSINESS");
			valueButtonItem.Description = string.Format(Language.Get("IncludesTax", "BUSINESS"), businessInfo.TaxPercentage*100);
		}

		valueButtonItem.MainIcon = MoneyIcon;
		valueButtonItem.Value = businessInfo.BusinessValueCredits;
		valueButtonItem.ValueDescription = string.Format(Language.Get("NumDiamonds", "BUSINESS"), businessInfo.BusinessValueDiamonds);
		valueButtonItem.ValueDescriptionIcon = DiamondIcon;
		// A zero TimeSpan means no shield, so RemainingTime stays unset; otherwise the relative
		// time becomes an absolute local end time.
		if (businessInfo.PurchaseShieldRemainingTime != default(TimeSpan))
			valueButtonItem.RemainingTime = DateTime.Now.Add (businessInfo.PurchaseShieldRemainingTime);
		valueButtonItem.RemainingTimeDescription = Language.Get("PurchaseShieldEndsIn", "BUSINESS");

		valueButtonItem.BottomBarMessage = Language.Get("ViewMoreDetails", "BUSINESS");
			
		valueButtonItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
		valueButtonItem.Prefab = BusinessButtonPrefab;
		list.AddRow (valueButtonItem);

		#endregion

		#region Level row

		ED_BusinessButtonRowItem businessLevelItem = new ED_BusinessButtonRowItem ();
		businessLevelItem.ButtonName = Language.Get("Level", "BUSINESS");
		businessLevelItem.Screen = this;
		businessLevelItem.GoToScreen = ScreenName.BusinessUpgrade;
		businessLevelItem.MainIcon = LevelIcon;
		businessLevelItem.Value = businessInfo.Level;
		if (!businessInfo.CanUpgrade && businessInfo.UpgradeRemainingTime != default(TimeSpan))
			businessLevelItem.Description = Language.Get("MaxLevelReached", "BUSINESS");
		businessLevelItem.ValueDescription = Language.Get("CurrentLevel", "BUSINESS");

		// The upgrade prompt appears only when the business can be upgraded and the player owns
		// it.
		if (businessInfo.CanUpgrade && businessInfo.Owner.UserId == ED_GreedCityManager.Player.Id)
			businessLevelItem.BottomBarMessage = Language.Get("UpgradeBusiness", "BUSINESS");
		else 
			businessLevelItem.BottomBarMessage = Language.Get("ViewDetails", "BUSINESS");

		// A nonzero upgrade time means an upgrade is running. Its description names the next
		// level, e.g. Level 3 shows upgrading to 4, and it replaces any description set above.
		if (businessInfo.UpgradeRemainingTime != default(TimeSpan))
		{
			businessLevelItem.RemainingTime = DateTime.Now.Add (businessInfo.UpgradeRemainingTime);
			businessLevelItem.Description = string.Format(Language.Get("UpgradingTo", "BUSINESS"), businessInfo.Level + 1);
		}

		businessLevelItem.RemainingTimeDescription = Language.Get("UpgradeEndsIn", "BUSINESS");

		businessLevelItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
		businessLevelItem.Prefab = BusinessButtonPrefab;
		list.AddRow (businessLevelItem);

		#endregion

		#region Customers row
		ED_BusinessButtonRowItem customerItem = new ED_BusinessButtonRowItem ();
		customerItem.ButtonName = Language.Get("Customers", "BUSINESS");
		customerItem.Screen = this;
		customerItem.GoToScreen = ScreenName.BusinessCustomers;

		customerItem.MainIcon = CustomersIcon;
		customerItem.Value = businessInfo.NumCustomers;
		customerItem.ValueDescription = Language.Get("UniqueCustomers", "BUSINESS");
		customerItem.BottomBarMessage = Language.Get("ViewRecentCustomers", "BUSINESS");
		customerItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
		customerItem.Prefab = BusinessButtonPrefab;
		list.AddRow (customerItem);

		#endregion

		#region Stock Row 

		// Only the owner gets a tappable stock row here; other players see stock as a plain stats
		// row in the Information section.
		if (businessInfo.Owner.UserId == ED_GreedCityManager.Player.Id)
		{
			var businessStockItem = new ED_BusinessButtonRowItem ();
			businessStockItem.ButtonName = Language.Get("Stock", "BUSINESS");
			businessStockItem.Screen = this;
			businessStockItem.MainIcon = StockIcon;
			businessStockItem.GoToScreen = ScreenName.BusinessStock;

			businessStockItem.Value = businessInfo.RemainingStock;
			businessStockItem.ValueDescription = Language.Get("RemainingStock", "BUSINESS");

			businessStockItem.BottomBarMessage = Language.Get("ViewDetails", "BUSINESS");
			businessStockItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
			businessStockItem.Prefab = BusinessButtonPrefab;
			list.AddRow (businessStockItem);
		}

		#endregion

		#region Rewards 

		ED_BusinessHeaderDataItem rewardsHeaderItem = new ED_BusinessHeaderDataItem ();
		rewardsHeaderItem.Name = Language.Get("RewardsPerCustomer", "BUSINESS");
		rewardsHeaderItem.Prefab = PrefabHeader;
		list.AddRow (rewardsHeaderItem);

		ED_RewardsRowItem rewardItem = new ED_RewardsRowItem ();
		rewardItem.Icon = OwnerIcon;
		rewardItem.Description = Language.Get("OwnerReceives", "BUSINESS");
		rewardItem.Prefab = RewardPrefab;
		list.AddRow (rewardItem);
		
		// With card bonuses, each card gets its own row and its bonus is subtracted from the total
		// to find the default. For example, RewardOwnerAmount 10 with cards of 3 and 2 gives
		// defaultAmount 5, shown with a plus sign, and the total gains an asterisk. Without cards,
		// the plain total is shown and DefaultValue is empty.
		if (businessInfo.RewardOwnerList.Count > 0)
		{
			int defaultAmount = businessInfo.RewardOwnerAmount;
			for (int i = 0; i < businessInfo.RewardOwnerList.Count; i++)
			{
				defaultAmount -= businessInfo.RewardOwnerList [i].Value;
				ED_RewardsCardRowItem rewardCard = new ED_RewardsCardRowItem ();
				rewardCard.Prefab = RewardCardPrefab;
				rewardCard.Card = businessInfo.RewardOwnerList[i].CardName.ToUpper();
				rewardCard.ValueDescription = string.Format (Language.Get ("CardBonus", "BUSINESS"), businessInfo.RewardOwnerList [i].Value>0 ? "+" : "-",businessInfo.RewardOwnerList [i].Value);
				list.AddRow (rewardCard);
			}

			rewardItem.Value = string.Format(" +{0}*", businessInfo.RewardOwnerAmount);
			rewardItem.DefaultValue = string.Format (Language.Get ("DefaultIs", "BUSINESS"), defaultAmount<0 ? "-" : "+", defaultAmount);
		}
		else 
		{
			rewardItem.Value = string.Format(" +{0}",businessInfo.RewardOwnerAmount);
			rewardItem.DefaultValue = "";
		}

		ED_RewardsRowItem rewardItemCustomer = new ED_RewardsRowItem ();
		rewardItemCustomer.Icon = CustomersIcon;
		rewardItemCustomer.Description = Language.Get("CustomerIsRewarded", "BUSINESS");
		rewardItemCustomer.Prefab = RewardPrefab;
		list.AddRow (rewardItemCustomer);

		// The customer reward list uses the same per-card rows, asterisk and default calculation
		// as the owner rewards.
		if (businessInfo.RewardCustomerList.Count > 0)
		{
			int defaultAmount = businessInfo.RewardCustomerAmount;
			for (int i = 0; i < businessInfo.RewardCustomerList.Count; i++)
			{
				defaultAmount -= businessInfo.RewardCustomerList [i].Value;
				var rewardCard = new ED_RewardsCardRowItem ();
				rewardCard.Prefab = RewardCardPrefab;
				rewardCard.Card = businessInfo.RewardCustomerList[i].CardName.ToUpper();
				rewardCard.ValueDescription = string.Format(Language.Get("CardBonus", "BUSINESS"), 
					businessInfo.RewardCustomerList [i].Value>0 ? "+" : "-", businessInfo.RewardCustomerList [i].Value);
				list.AddRow (rewardCard);
			}

			rewardItemCustomer.Value = string.Format(" +{0}*",businessInfo.RewardCustomerAmount);
			rewardItemCustomer.DefaultValue = string.Format(Language.Get("DefaultIs", "BUSINESS"), defaultAmount<0 ? "-" : "+", defaultAmount);
		}
		else
		{
			rewardItemCustomer.Value = string.Format(" +{0}",businessInfo.RewardCustomerAmount);
			rewardItemCustomer.DefaultValue = "";
		}

		ED_RewardsRowItem rewardItemBusiness = new ED_RewardsRowItem ();
		rewardItemBusiness.Icon = BusinessIcon;
		rewardItemBusiness.Description = Language.Get("BusinessValueIncreasesBy", "BUSINESS");
		rewardItemBusiness.Prefab = RewardPrefab;
		list.AddRow (rewardItemBusiness);

		// The business value increase list repeats that per-card calculation once more.
		if (businessInfo.RewardBusinessList.Count > 0)
		{
			int defaultAmount = businessInfo.RewardBusinessAmount;
			for (int i = 0; i < businessInfo.RewardBusinessList.Count; i++)
			{
				defaultAmount -= businessInfo.RewardBusinessList [i].Value;
				var rewardCard = new ED_RewardsCardRowItem ();
				rewardCard.Prefab = RewardCardPrefab;
				rewardCard.Card = businessInfo.RewardBusinessList[i].CardName.ToUpper();
				rewardCard.ValueDescription = string.Format(Language.Get("CardBonus", "BUSINESS"), 
					businessInfo.RewardBusinessList [i].Value>0 ? "+" : "-", businessInfo.RewardBusinessList [i].Value);
				list.AddRow (rewardCard);
			}

			rewardItemBusiness.Value = string.Format(" +{0}*",businessInfo.RewardBusinessAmount);
			rewardItemBusiness.DefaultValue = string.Format(Language.Get("DefaultIs", "BUSINESS"), defaultAmount<0 ? "-" : "+", defaultAmount);
		}
		else
		{
			rewardItemBusiness.Value = string.Format(" +{0}",businessInfo.RewardBusinessAmount);
			rewardItemBusiness.DefaultValue = "";
		}	
		#endregion

		#region Info

		ED_BusinessHeaderDataItem infoHeaderItem = new ED_BusinessHeaderDataItem ();
		infoHeaderItem.Name = Language.Get("Information", "BUSINESS");
		infoHeaderItem.Prefab = PrefabHeader;
		list.AddRow (infoHeaderItem);

		ED_StatsRowItem followerItem = new ED_StatsRowItem ();
		followerItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
		// A count of exactly 1 takes the singular text key, and every other count, including 0,
		// takes the plural one. The days old and check-in rows follow the same rule.
		if (businessInfo.NumFollowers == 1)
			followerItem.Description = string.Format(Language.Get("NumFollower", "BUSINESS"), businessInfo.NumFollowers);
		else
			followerItem.Description = string.Format(Language.Get("NumFollowers", "BUSINESS"), businessInfo.NumFollowers);
		followerItem.ButtonVisible = true;

		// This is the only stats row with a visible button, and its label depends on whether the
		// player already follows the business.
		if (businessInfo.isFollowing)
			followerItem.ButtonName = Language.Get("Unfollow", "BUSINESS");
		else
			followerItem.ButtonName = Language.Get("Follow", "BUSINESS");
		followerItem.Screen = this;
		followerItem.Prefab = Info;
		followerItem.Icon = FollowersIcon;
		list.AddRow (followerItem);

		if (businessInfo.Owner.UserId == ED_GreedCityManager.Player.Id)
		{
			ED_StatsRowItem profitItem = new ED_StatsRowItem ();
			profitItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
			// The three checks cover zero, gain and loss. A gain gets a plus sign put in front of
			// the localized format, while a loss passes its negative value unchanged to the Loss
			// text.
			if (businessInfo.ProfitLoss == 0)
				profitItem.Description = string.Format(Language.Get("Profit", "BUSINESS"), businessInfo.ProfitLoss);
			if (businessInfo.ProfitLoss > 0)
				profitItem.Description = string.Format("+" + Language.Get("Profit", "BUSINESS"), businessInfo.ProfitLoss);
			if (businessInfo.ProfitLoss < 0)
				profitItem.Description = string.Format(Language.Get("Loss", "BUSINESS"), businessInfo.ProfitLoss);
			profitItem.Screen = this;
			profitItem.ButtonVisible = false;
			profitItem.Prefab = Info;
			profitItem.Icon = ProfitIcon;
			profitItem.Value = businessInfo.ProfitLoss;
			list.AddRow (profitItem);
		}

		ED_StatsRowItem daysOldItem = new ED_StatsRowItem ();
		daysOldItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
		daysOldItem.Screen = this;
		if (businessInfo.NumDaysOld == 1)
			daysOldItem.Description = string.Format(Language.Get("DayOld", "BUSINESS"), businessInfo.NumDaysOld);
		else
			daysOldItem.Description = string.Format(Language.Get("DaysOld", "BUSINESS"), businessInfo.NumDaysOld);
		daysOldItem.ButtonVisible = false;
		daysOldItem.Prefab = Info;
		daysOldItem.Icon = DaysOldIcon;
		list.AddRow (daysOldItem);

		ED_StatsRowItem checkInsItem = new ED_StatsRowItem ();
		checkInsItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
		checkInsItem.Screen = this;
		if (businessInfo.NumCheckIns == 1)
			checkInsItem.Description = string.Format(Language.Get("TotalCheckIn", "BUSINESS"), businessInfo.NumCheckIns);
		else
			checkInsItem.Description = string.Format(Language.Get("TotalCheckIns", "BUSINESS"), businessInfo.NumCheckIns);
		checkInsItem.ButtonVisible = false;
		checkInsItem.Prefab = Info;
		checkInsItem.Icon = TotalCheckinsIcon;
		list.AddRow (checkInsItem);



		if (businessInfo.Owner.UserId != ED_GreedCityManager.Player.Id)
		{
			ED_StatsRowItem stockItem = new ED_StatsRowItem ();
			stockItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
			stockItem.Screen = this;
			if (businessInfo.RemainingStock == 1)
				stockItem.Description = string.Format(Language.Get("ItemStockRemaining", "BUSINESS"), businessInfo.RemainingStock);
			else
				stockItem.Description = string.Format(Language.Get("ItemsStockRemaining", "BUSINESS"), businessInfo.RemainingStock);
			// Zero stock replaces the plural text with the out-of-stock text.
			if (businessInfo.RemainingStock == 0)
				stockItem.Description = Language.Get("OutOfStock", "BUSINESS");
			stockItem.ButtonVisible = false;
			stockItem.Prefab = Info;
			stockItem.Icon = StockIcon;
			list.AddRow (stockItem);
		}

		ED_StatsRowItem worldRankItem = new ED_StatsRowItem ();
		worldRankItem.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
		worldRankItem.Description = string.Format(Language.Get("WorldRankByValue", "BUSINESS"), businessInfo.WorldRank);
		worldRankItem.ButtonVisible = false;
		worldRankItem.Prefab = Info;
		worldRankItem.Icon = WorldRankIcon;
		worldRankItem.Screen = this;
		list.AddRow (worldRankItem);

		#endregion

		// ReloadScroller runs before the saved position is restored, because the scroller content
		// has just been rebuilt.
		list.ReloadScroller ();
		list.Scroller.ScrollPosition = prevScrollPosition;
	}

	public void GoToViewCard()
	{
		GoToScreen (ScreenName.ViewCard, true);
	}

	public void GoToShop()
	{
		GoToScreen (ScreenName.Store, true);
	}

	public void GoToPlayer()
	{
		GoToScreen (ScreenName.PlayerProfile, true);
	}


	/// <summary>
	/// Swiping steps through the tabs in this order, wrapping around at each end.
	/// </summary>
	public enum SelectedTab
	{
		ProfileTab,
		CardTab,
		HistoryTab
	}

	/// <summary>
	/// Each tab has its own fade timer, and Update advances each one toward shown or hidden on
	/// every frame.
	/// </summary>
	private FadeTimer swipeProfileScreen = new FadeTimer();
	private FadeTimer swipeCardsScreen = new FadeTimer();
	private FadeTimer swipeHistoryScreen = new FadeTimer();

	[HideInInspector]
	private SelectedTab selectedTab;
	
	public void ProfileTabSelected()
	{
		if (RefreshBusinessInfo)
			Refresh ();
		
		// The target canvas is activated first, because Update deactivates any canvas at alpha 0
		// and an inactive canvas could not fade in. The chosen tab image gets full alpha and the
		// other two get 100/255.
		if (selectedTab != SelectedTab.ProfileTab)
		{
			ProfileCanvas.gameObject.SetActive (true);
			selectedTab = SelectedTab.ProfileTab;
			
			ProfileImage.color = new Color(1f, 1f, 1f, 1f);
			CardImage.color = new Color(1f, 1f, 1f, 100f/255f);
			HistoryImage.color = new Color(1f, 1f, 1f, 100f/255f);
		}
	}

	public void CardsTabSelected()
	{
		if (selectedTab != SelectedTab.CardTab)
		{
			CardsCanvas.gameObject.SetActive (true);
			selectedTab = SelectedTab.CardTab;

			ProfileImage.color = new Color(1f, 1f, 1f, 100f/255f);
			CardImage.color = new Color(1f, 1f, 1f, 1f);
			HistoryImage.color = new Color(1f, 1f, 1f, 100f/255f);
		}
	}

	public void HistoryTabSelected()
	{
		if (selectedTab != SelectedTab.HistoryTab)
		{
			HistoryCanvas.gameObject.SetActive (true);
			selectedTab = SelectedTab.HistoryTab;

			ProfileImage.color = new Color(1f, 1f, 1f, 100f/255f);
			CardImage.color = new Color(1f, 1f, 1f, 100f/255f);
			HistoryImage.color = new Color(1f, 1f, 1f, 1f);
			// History data is requested each time the history tab becomes selected, but not while
			// it is already showing.
			HistoryScreen.ViewBusinessHistory ();
		}
	}
		
	public override void Update ()
	{
		base.Update ();
		
		// A right swipe moves Profile to Cards, Cards to History and History back to Profile; a
		// left swipe runs the other way. Both checks run in the same frame, so if both report true
		// the two moves combine.
		if (ED_GreedCityManager.Instance.IsSwiping(SwipeDirection.Right))
		{
			switch (selectedTab) 
			{
			case SelectedTab.ProfileTab:
				CardsTabSelected ();
				break;
			case SelectedTab.CardTab:
				HistoryTabSelected ();
				break;
			case SelectedTab.HistoryTab:
				ProfileTabSelected ();
				break;
			}
		}
		
		if (ED_GreedCityManager.Instance.IsSwiping(SwipeDirection.Left))
		{
			switch (selectedTab) 
			{
			case SelectedTab.ProfileTab:
				HistoryTabSelected ();
				break;
			case SelectedTab.CardTab:
				ProfileTabSelected ();
				break;
			case SelectedTab.HistoryTab:
				CardsTabSelected ();
				break;
			}
		}
		
		// Each timer moves toward shown while its tab is selected and toward hidden otherwise,
		// over 0.15 seconds. Its position drives the canvas alpha, and only the selected canvas
		// takes input and blocks raycasts.
		swipeProfileScreen.UpdateTransition (Time.deltaTime, TimeSpan.FromSeconds (0.15f), selectedTab == SelectedTab.ProfileTab);
		ProfileCanvas.alpha = swipeProfileScreen.TransitionPosition;
		ProfileCanvas.interactable = selectedTab == SelectedTab.ProfileTab;
		ProfileCanvas.blocksRaycasts = selectedTab == SelectedTab.ProfileTab;

		swipeCardsScreen.UpdateTransition (Time.deltaTime, TimeSpan.FromSeconds (0.15f), selectedTab == SelectedTab.CardTab);
		CardsCanvas.alpha = swipeCardsScreen.TransitionPosition;
		CardsCanvas.interactable = selectedTab == SelectedTab.CardTab;
		CardsCanvas.blocksRaycasts = selectedTab == SelectedTab.CardTab;

		swipeHistoryScreen.UpdateTransition (Time.deltaTime, TimeSpan.FromSeconds (0.15f), selectedTab == SelectedTab.HistoryTab);
		HistoryCanvas.alpha = swipeHistoryScreen.TransitionPosition;
		HistoryCanvas.interactable = selectedTab == SelectedTab.HistoryTab;
		HistoryCanvas.blocksRaycasts = selectedTab == SelectedTab.HistoryTab;


		// A canvas is deactivated only once it has fully faded out, and it stays active while any
		// alpha remains.
		ProfileCanvas.gameObject.SetActive (ProfileCanvas.alpha != 0);
		CardsCanvas.gameObject.SetActive (CardsCanvas.alpha != 0);
		HistoryCanvas.gameObject.SetActive (HistoryCanvas.alpha != 0);
		
	}

	public void ReportFakeBusiness()
	{
		GoToScreen (ScreenName.ReportBusiness, true);
	}
}
