/*
 * Shows businesses near the device for check-in under group headers, with the check-in count, a
 * countdown to the next check-in and reward popups. Start either redraws the list at once from the
 * response cached in ED_GreedCityManager.ScreenData and then asks again, or runs FindLocation,
 * which reads and stores the device position before calling GetNearbyBusinesses. The response
 * handler caches the JSON, asks for a place name and passes the JSON to UpdateScreen, which fills
 * the list, tiles and rewards. Update runs the countdown and the shared animTimer that scales the
 * popup tile and fades BlackBackground, as set by CloseAllPopups and ClosePopup.
 */
using Newtonsoft.Json;
using UnityEngine;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine.UI;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine.Purchasing;
using VoxelBusters.NativePlugins;

public class ED_NearbyBusinessesScreen : ED_LongListAutoSizeScreen
{
	public Text CurrentLocation;
	private string countdownText;

    #region Variables

	#region HOME
    [SerializeField]
    GameObject CheckinPanel;
    [SerializeField]
    GameObject CheckinsTile;
    [SerializeField]
    GameObject TimeRemainingTile;
    [SerializeField]
    Text CheckinsRemaining;
    [SerializeField]
    Text TimeRemaining;
    [SerializeField]
    Text CardCheckins;
    [SerializeField]
    Text DiamondCheckins;
    [SerializeField]
    Text CheckinText;
    #endregion

	#region PREFABS
	[Header("PREFABS")]
	public ED_CellView HeaderPrefab;
    public ED_CellView RowPrefab;
    /// <summary>
    /// Time of the next check-in from the server, where null means no countdown. Update clears it
    /// and asks for fresh data once it has passed.
    /// </summary>
    DateTime? nextCheckinDateTime;
    TimeSpan timeLeft;
    /// <summary>
    /// The scroll offset to restore after a rebuild. It is read back each time from the
    /// NearbyBusinessScrollerPos preference.
    /// </summary>
    float scrollerPos = 0f;
    #endregion
    
    #region OTHER
    [Header("OTHER")]
    public ED_AnimFadeInOut FindingAnimation;
    #endregion

    #region UNLOCKS
    [Header("LOCATION")]
    public float Longitude = 31.084953f;
    public float Latitude = -29.727905f;

    [SerializeField]
    private float AnimTime = 0.43f;
    [Header("UNLOCKS")]
    [SerializeField]
    private CanvasGroup BlackBackground;
    [SerializeField]
    private CanvasGroup Tile;
    [SerializeField]
    private ED_CardTile CardTile;
    [SerializeField]
    private ED_DiamondTile DiamondTile;
    [SerializeField]
    private AnimationCurve AnimCurve;
    /// <summary>
    /// One timer serves both the show and the hide animation. Update moves it forward while a tile
    /// or popup is shown and backward while isHidingUnlocks is set.
    /// </summary>
    private FadeTimer animTimer = new FadeTimer();

    private RectTransform tileTransform;
    private bool isCardTileUnlocked = false;
    private bool isDiamondTileUnlocked = false;
    /// <summary>
    /// When false, UpdateScreen returns before showing reward tiles. The cached start path and
    /// CollectDiamond clear it, and each server response sets it again.
    /// </summary>
    private bool isCleanRefresh = true;
    private bool isHidingUnlocks = false;
    private bool isShowingPopup = false;
    /// <summary>
    /// Copied from the last response so that ClickOnInstantCheckins can choose between the unlock
    /// popup and the not-available message.
    /// </summary>
    private bool isInstantCheckinAvailable = false;
    #endregion

    #region SFX
    [Header("SFX")]
    [SerializeField]
    private AudioClip ClaimDiamondSFX;
    [SerializeField]
    private AudioClip ShowMessageBoxSFX;
    [SerializeField]
    private AudioClip RewardPopupSFX;
    [SerializeField]
    private AudioClip SpendDiamondSFX;
    #endregion

    #region MESSAGE BOXES
    [Header("MESSAGE BOXES")]
    public ED_CheckinButtonPopup CardButton;
    public ED_CheckinButtonPopup DiamondButton;
    public ED_CheckinButtonPopup RemainingCheckinButton;
    public ED_InstantCheckinUnlock UnlockButton;
    public ED_InstantCheckinButton InstantCheckinButton;
    public ED_CheckinButtonPopup CheckinsNotAvailableYet;
    public Transform RetryWindow;
    #endregion
    #endregion
    private AudioSource audio;
    /// <summary>
    /// These counts come from the last response, so the tap handlers can word their popups without
    /// it.
    /// </summary>
    private int availableCheckins;
    private int remainingCheckinsForCard;
    private int remainingCheckinsForDiamond;

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();

        UpdateStatus(Language.Get("GettingLocation", "CHECKIN"));

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.CheckIn;

        Header.text = Language.Get("NEARBY BUSINESSES", "CHECKIN");

        CheckinPanel.gameObject.SetActive(false);
        CheckinsTile.gameObject.SetActive(false);
        TimeRemainingTile.gameObject.SetActive(false);
        // Passing false leaves isShowingPopup off, so Update does not start the fade-in when the
        // screen opens.
        CloseAllPopups(false);

        CardButton.screen = this;
        DiamondButton.screen = this;

        tileTransform = Tile.GetComponent<RectTransform>();
        // The background starts transparent and lets taps through until a popup or tile is shown.
        BlackBackground.alpha = 0;
        BlackBackground.interactable = false;
        BlackBackground.blocksRaycasts = false;
        audio = this.GetComponent<AudioSource>();
        RetryWindow.gameObject.SetActive(false);
    }

    public void Retry()
    {
        RetryWindow.gameObject.SetActive(false);
        FindingAnimation.isFadeIn = true;
        UpdateStatus(Language.Get("GettingLocation", "CHECKIN"));
        // Runs the location lookup again after the retry window is closed.
        StartCoroutine(FindLocation());
    }

    /// <summary>
    /// Asks the device for its location, stores it, then asks for the businesses near it.
    /// </summary>
    IEnumerator FindLocation()
    {
        // Starts the location service, then yields one frame at a time while it is still
        // initializing.
        Input.location.Start();
        while (Input.location.status == LocationServiceStatus.Initializing)
            yield return null;
        // Any status other than Running, such as Failed or Stopped, ends the lookup and shows the
        // retry window.
        if (Input.location.status != LocationServiceStatus.Running)
        {
            UnableToGetLocation();
            yield break;
        }
        ED_GreedCityManager.Latitude = Input.location.lastData.latitude;
        ED_GreedCityManager.Longitude = Input.location.lastData.longitude;
        // Saved so that a later Start can reuse the last position without waiting for location
        // services.
        PlayerPrefs.SetFloat("Latitude", ED_GreedCityManager.Latitude);
        PlayerPrefs.SetFloat("Longitude", ED_GreedCityManager.Longitude);
        GetNearbyBusinesses();
    }

    public void UpdateStatus(string status)
    {
        CurrentLocation.text = status;
    }

    public void StopLoading()
    {
        MainMenuBar.EndLoading();
    }

	protected override void Start ()
	{
		base.Start();

		CardTile.gameObject.SetActive(false);
		DiamondTile.gameObject.SetActive(false);

		// Paging is off because one response holds the whole nearby list.
		isPagingEnabled = false;
		// Missing keys read as 0, and these values stand until FindLocation saves real
		// coordinates.
		ED_GreedCityManager.Longitude = PlayerPrefs.GetFloat("Longitude", 0);
		ED_GreedCityManager.Latitude = PlayerPrefs.GetFloat("Latitude", 0);
		// The stored flag is an int: 0 or missing means imperial units, and any other value means
		// metric.
		if (PlayerPrefs.GetInt("isMetricEnable", 0) == 0)
			ED_GreedCityManager.isMetricEnabled = false;
		else
			ED_GreedCityManager.isMetricEnabled = true;
		
		Latitude = ED_GreedCityManager.Latitude;
		Longitude = ED_GreedCityManager.Longitude;

        FirebaseAnalytics.SetCurrentScreen("CheckIns", "Nearby Businesses");

        // Notification types are registered only when check-in notifications are on, and sound is
        // included only when isSound is set.
        if (ED_GreedCityManager.NotificationCheckin.isEnabled)
        {
            if (ED_GreedCityManager.NotificationCheckin.isSound)
                NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
            else
                NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert | NotificationType.Badge);
        }
        

        #region FROM CACHE
        // A cached response from an earlier request lets the list be drawn at once, without the
        // location service or the finding animation.
        if (!String.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
		{
			CurrentLocation.text = PlayerPrefs.GetString("LocationName", "");
			scrollerPos = PlayerPrefs.GetFloat("NearbyBusinessScrollerPos", 0);
			list.Scroller.ScrollPosition = scrollerPos;
			// False makes UpdateScreen skip the reward tiles, so a bonus from the cached JSON is
			// not shown again.
			isCleanRefresh = false;

			UpdateScreen(ED_GreedCityManager.ScreenData);
			FindingAnimation.gameObject.SetActive(false);
			// Marks the row whose Id equals CheckinBusinessId as checked in moments ago and
			// disabled, then stops at the first match.
			for (int i = 0; i < list.Data.Count; i++)
			{
				if (list.Data[i].GetType() == typeof(BusinessNearbyItem))
				{
					var item = list.Data[i] as BusinessNearbyItem;
					if (item.Id == ED_GreedCityManager.CheckinBusinessId)
					{
						item.LastCheckin = DateTime.Now;
						item.LastCheckinMessage = Language.Get("MomentsAgo");
						item.isEnabled = false;
						list.ReloadScroller();
						// The saved offset is applied again after the reload.
						scrollerPos = PlayerPrefs.GetFloat("NearbyBusinessScrollerPos", 0);
						list.Scroller.ScrollPosition = scrollerPos;
						break;
					}
				}
			}

			// Asks again with the stored coordinates and no new location lookup. The response then
			// replaces the cached rows.
			GetNearbyBusinesses();	// OPTIONAL - to make it the freshest.
		}
		else
		{
			FindingAnimation.isFadeIn = true;
			StartCoroutine(FindLocation());
		}
		#endregion
	}

	private void GetLocationName()
	{
		// Reverse-geocodes the current coordinates. InvariantCulture keeps a dot as the decimal
		// separator on any device locale, so the query string stays valid.
		BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(String.Format(CultureInfo.InvariantCulture, "http://nominatim.openstreetmap.org/reverse?format=json&lat={0}&lon={1}&zoom=18&addressdetails=1", ED_GreedCityManager.Latitude, ED_GreedCityManager.Longitude)), BestHTTP.HTTPMethods.Get, (req, response) =>
		{
			if (response == null)
			{
				CurrentLocation.text = Language.Get("UnableToGetName", "CHECKIN");
				return;
			}

			if (response.IsSuccess)
			{
				try
				{
					Xml2CSharp.RootObject mapData = JsonConvert.DeserializeObject(response.DataAsText, typeof(Xml2CSharp.RootObject)) as Xml2CSharp.RootObject;
					// The label becomes road and suburb, or road and city when there is no suburb.
					// With no address, the label keeps its text but is still saved.
					if (mapData.address != null)
					{
						if (mapData.address.suburb != null)
							CurrentLocation.text = String.Format("{0}, {1}", mapData.address.road, mapData.address.suburb);
						else
							CurrentLocation.text = String.Format("{0}, {1}", mapData.address.road, mapData.address.city);
					}
						// The saved name is what the cached start path shows before any new
						// lookup.
						PlayerPrefs.SetString("LocationName", CurrentLocation.text);
				}
				catch (Exception e)
				{
					Debug.Log("ERROR: " + e.Message);
					CurrentLocation.text = Language.Get("UnableToGetName", "CHECKIN");
				}
			}
		});
		request.Send();
	}

	/// <summary>
	/// Reads a response with a features array. Two or more features give the first two texts, as in
	/// "Main Road, Town", and one gives the first place_name. An empty array throws, and the catch
	/// shows the unable-to-get-name text.
	/// </summary>
	private void OnRequestLocationFinished(HTTPRequest originalRequest, HTTPResponse response)
	{
		if (response == null)
		{
			CurrentLocation.text = Language.Get("UnableToGetName", "CHECKIN");
			return;
		}

		if (response.IsSuccess)
		{
			try
			{
				RootObject mapData = JsonUtility.FromJson(response.DataAsText, typeof(RootObject)) as RootObject;
				if (mapData.features.Length >= 2)
					CurrentLocation.text = String.Format("{0}, {1}", mapData.features[0].text, mapData.features[1].text);
                else
					CurrentLocation.text = String.Format("{0}", mapData.features[0].place_name);
                PlayerPrefs.SetString("LocationName", CurrentLocation.text);
			}
			catch
			{
				CurrentLocation.text = Language.Get("UnableToGetName", "CHECKIN");
				
			}
		}
	}

	public override void Update ()
	{
		base.Update ();

		if (nextCheckinDateTime.HasValue)
		{
			// The stored time is converted to UTC and compared with UtcNow, so the device time
			// zone does not shift the countdown.
			DateTime dateTime = nextCheckinDateTime.Value.ToUniversalTime();
			timeLeft = dateTime.Subtract(DateTime.UtcNow);

			// Once the time is past, the countdown is cleared and fresh data is requested.
			if (timeLeft.TotalSeconds < 0)
			{
				nextCheckinDateTime = null;
				GetNearbyBusinesses();
			}

			// For 2h 5m 30s the text is "2h 5min". For 0h 5m 30s it is "5m 30sec". For 0h 0m 30s
			// the last check replaces it with "30sec". Hours is the 0–23 hours component of the
			// span, and the size tags shrink the unit letters.
			if (timeLeft.Hours > 0)
				countdownText = timeLeft.Hours + "<size=40>h</size>";
			
			if (timeLeft.Hours == 0)
				countdownText = timeLeft.Minutes + "<size=40>m</size> " + timeLeft.Seconds + "<size=40>sec</size>";
			else
				countdownText = countdownText + " " + timeLeft.Minutes + "<size=40>" + Language.Get("min", "HOME") + "</size>";
			
			if (timeLeft.Hours == 0 && timeLeft.Minutes == 0)
				countdownText = timeLeft.Seconds + "<size=40>sec</size>";
			
			TimeRemaining.text = countdownText;
		}

        // While a tile or popup is shown, the background takes taps. The timer moves toward shown,
        // the curve value scales the tile, and the timer position sets the background alpha from 0
        // to 1.
        if ((isCardTileUnlocked || isDiamondTileUnlocked) || isShowingPopup)
        {
            BlackBackground.interactable = true;
            BlackBackground.blocksRaycasts = true;

            animTimer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(AnimTime), true);

            var amount = AnimCurve.Evaluate(animTimer.TransitionPosition);
            tileTransform.localScale = new Vector3(amount, amount, tileTransform.localScale.z);

            BlackBackground.alpha = Mathf.Lerp(0, 1, animTimer.TransitionPosition);
        }

        // Runs the same animation backward after ClosePopup. isHidingUnlocks is cleared only when
        // CloseAllPopups opens another popup.
        if (isHidingUnlocks)
        {
            animTimer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(AnimTime), false);

            var amount = AnimCurve.Evaluate(animTimer.TransitionPosition);
            tileTransform.localScale = new Vector3(amount, amount, tileTransform.localScale.z);

            BlackBackground.alpha = Mathf.Lerp(0, 1, animTimer.TransitionPosition);
        }
    }
    #endregion

    /// <summary>
    /// refreshLocation only decides whether MainMenuBar shows loading, and every call in this class
    /// uses the default. The coordinates are written with InvariantCulture so the query parses on
    /// any locale.
    /// </summary>
    public void GetNearbyBusinesses(bool refreshLocation = false)
	{
		BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Business" + "?Longitude=" + ED_GreedCityManager.Longitude.ToString(CultureInfo.InvariantCulture) + "&Latitude=" + ED_GreedCityManager.Latitude.ToString(CultureInfo.InvariantCulture)), BestHTTP.HTTPMethods.Get, OnRequestNearbyBusinessesFinished);
		ED_Helper.HttpInfoAuthorized(request, 3);

		if (!refreshLocation)
			MainMenuBar.StartLoading();
	}

	private void OnRequestNearbyBusinessesFinished(HTTPRequest originalRequest, HTTPResponse response)
	{
		// Stops the finding animation and clears the unlock flags. Setting isCleanRefresh lets a
		// fresh response show reward tiles.
		FindingAnimation.isFadeIn = false;
		FinishedLoading();

		isDiamondTileUnlocked = false;
		isCardTileUnlocked = false;
		isCleanRefresh = true;

		if (response == null)
        {
			return;
        }

        if (response.IsSuccess)
		{
			try
			{
				// The raw JSON is cached before parsing so a later Start can rebuild from it.
				// GetLocationName then updates the place label in its own request.
				ED_GreedCityManager.ScreenData = response.DataAsText;
				TopMenuBar.EndLoading();
				GetLocationName();
				UpdateScreen(response.DataAsText);
			}
			catch (Exception e)
			{
				Debug.Log("ERROR: " + e.Message);
			}
		}
	}
	/// <summary>
	/// Every call here uses cleanRefresh true, which clears the rows first and reloads the scroller
	/// at the end. With false, rows are appended and existing BusinessNearbyItem rows are updated
	/// in place by Id.
	/// </summary>
	private void UpdateScreen(string response, bool cleanRefresh = true)
	{
		if (String.IsNullOrEmpty(response))
			return;

		// Only a non-zero offset overwrites the saved one before the rows are replaced.
		if (list.Scroller.ScrollPosition != 0)
		{
			PlayerPrefs.SetFloat("NearbyBusinessScrollerPos", list.Scroller.ScrollPosition);
		}

		FinishedLoading();

		if (cleanRefresh)
			list.Data.Clear();

		var data = JsonConvert.DeserializeObject(response, typeof(BusinessNearby)) as BusinessNearby;
		// A null value means check-ins are available now, and the count tile shows instead of the
		// countdown.
		nextCheckinDateTime = data.UTCDateTimeOfNextCheckin;

        CheckinPanel.gameObject.SetActive(true);

        // Only exactly one check-in gets the singular word.
        if (data.NumCheckins == 1)
            CheckinText.text = "check-in";
        else
            CheckinText.text = "check-ins";

        // First Row
        if (nextCheckinDateTime.HasValue)
        {
            // A pending next check-in shows the countdown tile in place of the count tile.
            CheckinsTile.gameObject.SetActive(false);
            TimeRemainingTile.gameObject.SetActive(true);
        }
        else
        {
            CheckinsTile.gameObject.SetActive(true);
            TimeRemainingTile.gameObject.SetActive(false);
        }
		

        CheckinsRemaining.text = data.NumCheckins.ToString();

		
		// The remaining counts for card and diamond are shown and also kept for the popup texts.
		CardCheckins.text = data.NumChackingUntilCard.ToString();
        DiamondCheckins.text = data.NumChackingUntilDiamond.ToString();

        availableCheckins = data.NumCheckins;
        remainingCheckinsForCard = data.NumChackingUntilCard;
        remainingCheckinsForDiamond = data.NumChackingUntilDiamond;

		// Schedules the reminder at the device's local time of the next check-in.
		if (nextCheckinDateTime.HasValue)
		{
			if (nextCheckinDateTime.HasValue)
				ScheduleLocalNotification(nextCheckinDateTime.Value.ToLocalTime());
		}

		// A header is added each time Group differs from the row before it. Groups A, A, B, A give
		// headers A, B, A, so rows must arrive ordered by group to get one header per group.
		string currentGroup = String.Empty;
		for (int i = 0; i < data.NearbyBusinesses.Count; i++)
		{
			if (currentGroup != data.NearbyBusinesses[i].Group)
			{
				currentGroup = data.NearbyBusinesses[i].Group;
				ED_CheckinResultsHeaderItem item = new ED_CheckinResultsHeaderItem();
				item.Description = data.NearbyBusinesses[i].Group;
				item.HeaderTypeDescription = Language.Get("tap to check-in", "CHECKIN");
				item.Prefab = HeaderPrefab;
				list.AddRow(item);
			}

			// Each business row carries the player's current check-in count.
			data.NearbyBusinesses[i].numCheckinsRemaining = data.NumCheckins;
			data.NearbyBusinesses[i].Prefab = RowPrefab;
			list.AddRow(data.NearbyBusinesses[i]);
		}

		// update other properties except ID and Name, taken directly from BusinessNearby
		if (!cleanRefresh)
		{
			// For each existing business row, the matching row in the response copies its
			// check-in, VIP, enabled and stock values by Id.
			for (int i = 0; i < list.Data.Count; i++)
			{
				if (list.Data[i].GetType() == typeof(BusinessNearbyItem))
				{
					var item = list.Data[i] as BusinessNearbyItem;
					for (int j = 0; j < data.NearbyBusinesses.Count; j++)
					{
						if (item.Id == data.NearbyBusinesses[j].Id)
						{
							item.LastCheckin = data.NearbyBusinesses[j].LastCheckin;
							item.LastCheckinMessage = data.NearbyBusinesses[j].LastCheckinMessage;
							item.isVIP = data.NearbyBusinesses[j].isVIP;
							item.isEnabled = data.NearbyBusinesses[j].isEnabled;
							item.Stock = data.NearbyBusinesses[j].Stock;
						}
					}
				}
			}
		}
		

		// Only a clean refresh reloads the scroller.
		if (cleanRefresh)
			list.ReloadScroller();

		// Applies the saved offset again after the rebuild.
		scrollerPos = PlayerPrefs.GetFloat("NearbyBusinessScrollerPos", 0);
		list.Scroller.ScrollPosition = scrollerPos;

		// Button disable
        isInstantCheckinAvailable = data.isInstantCheckinsAvailable;
        // The instant check-in button is enabled or disabled to match the server flag on every
        // update, even those without reward tiles.
        if (!data.isInstantCheckinsAvailable)
            InstantCheckinButton.DisableUnlock();
        else
            InstantCheckinButton.EnableUnlock();

		// Cached or post-claim updates stop here, so reward tiles show only after a fresh server
		// response.
		if (!isCleanRefresh)
		{
			return;
		}

		// The card tile takes priority, and the diamond tile shows only when no card tile was
		// sent. CloseAllPopups sets isShowingPopup, and the unlock flag keeps Update animating the
		// tile in.
		if (data.CardTile != null)
		{
            CloseAllPopups();
            isCardTileUnlocked = true;

            CardTile.gameObject.SetActive(true);
            CardTile.screen = this;

            CardTile.Initialize();

			CardTile.Description.text = data.CardTile.Description;
            CardTile.Header.text = "BONUS CARD";
			CardTile.BonusId = data.CardTile.Id;

            audio.PlayOneShot(RewardPopupSFX);

        }

		if (data.DiamondTile != null && data.CardTile == null)
		{
			CloseAllPopups();

			isDiamondTileUnlocked = true;

            DiamondTile.gameObject.SetActive(true);
			DiamondTile.screen = this;

			DiamondTile.Header.text = data.DiamondTile.Header;
			DiamondTile.Description.text = data.DiamondTile.Description;
			DiamondTile.Line1.text = data.DiamondTile.Line1;
			DiamondTile.Line2.text = data.DiamondTile.Line2;
			DiamondTile.Line3.text = data.DiamondTile.Line3;

			DiamondTile.Id = data.DiamondTile.Id;
			DiamondTile.TypeId = data.DiamondTile.TypeId;
			DiamondTile.Diamonds = data.DiamondTile.Diamonds;
			DiamondTile.Credits = data.DiamondTile.Credits;
            DiamondTile.UpdateText();


			audio.PlayOneShot(RewardPopupSFX);
		}
	}

	/// <summary>
	/// Replaces the earlier reminder: the id saved under CheckInID is cancelled, a new one is
	/// scheduled, and its id is saved for next time. For a check-in 90 minutes away the delay is
	/// 5400 seconds, and the int cast drops any fraction of a second.
	/// </summary>
	private void ScheduleLocalNotification(DateTime nextCheckin)
	{
        if (ED_GreedCityManager.NotificationCheckin.isEnabled)
        {
            string checkInID = PlayerPrefs.GetString("CheckInID");
            NPBinding.NotificationService.CancelLocalNotification(checkInID);

            int nextCheckInSeconds = (int)(nextCheckin - DateTime.Now).TotalSeconds;

            var notification = CreateNotification(nextCheckInSeconds, eNotificationRepeatInterval.NONE);

            NPBinding.NotificationService.ScheduleLocalNotification(notification);

            PlayerPrefs.SetString("CheckInID", notification.GetNotificationID());
        }
	}

	/// <summary>
	/// Builds a notification that fires _fireAfterSec seconds from now with the given repeat
	/// setting. The iOS action and the sound file are set only when isSound is on, and UserInfo
	/// tags it as a check-in notification.
	/// </summary>
	CrossPlatformNotification CreateNotification(long _fireAfterSec, eNotificationRepeatInterval _repeatInterval)
	{
		// Configure user info
		IDictionary _userInfo = new Dictionary<string, string>() {
			{ "CheckIns", "1" }
		};

		CrossPlatformNotification.iOSSpecificProperties _iOSProperties = new CrossPlatformNotification.iOSSpecificProperties();
        if (ED_GreedCityManager.NotificationCheckin.isSound)
            _iOSProperties.HasAction = true;
        _iOSProperties.AlertAction = Language.Get("CheckinsAvailable", "CHECKIN");
		_iOSProperties.BadgeCount = 1;

		CrossPlatformNotification.AndroidSpecificProperties _androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
		_androidProperties.ContentTitle = "Check-ins";
		_androidProperties.TickerText = Language.Get("CheckinsAvailable", "CHECKIN");
        _androidProperties.LargeIcon = "GameIcon.png";
		_androidProperties.BadgeCount = 1;

        // Generic
        CrossPlatformNotification _notification = new CrossPlatformNotification();
        _notification.AlertBody = Language.Get("CheckinsAvailable", "CHECKIN");
        _notification.FireDate = DateTime.Now.AddSeconds(_fireAfterSec);
        _notification.RepeatInterval = _repeatInterval;
        _notification.UserInfo = _userInfo;
        if (ED_GreedCityManager.NotificationCheckin.isSound)
            _notification.SoundName = "checkins.mp3";
        _notification.iOSProperties = _iOSProperties;
		_notification.AndroidProperties = _androidProperties;

		return _notification;
	}

	public void ViewBusiness (int businessId)
	{
		// Saves the scroll offset so that UpdateScreen can restore it when this screen is built
		// again.
		PlayerPrefs.SetFloat("NearbyBusinessScrollerPos", list.Scroller.ScrollPosition);
		ED_GreedCityManager.GoToScreen(ScreenName.BusinessMain, ScreenData, true);
	}

	public void CheckIn(int businessId)
	{
		// Saves the scroll offset before moving to the check-in results screen.
		PlayerPrefs.SetFloat("NearbyBusinessScrollerPos", list.Scroller.ScrollPosition);
		ED_GreedCityManager.GoToScreen(ScreenName.CheckinResults, ScreenData, true);
	}

	public void GoToWorldMap()
	{
		GoToScreen(ScreenName.WorldMap, true);
	}

	public override void OnBackPressed()
	{
		// Stops the location service before leaving the screen.
		Input.location.Stop();
		base.OnBackPressed();
	}

	#region CHECKIN BONUS - big windows
	/// <summary>
	/// Writes the claim and type ids into ScreenData.Params, replacing any earlier values, before
	/// moving to ViewCard. RefreshHomeScreen flags the home screen to reload.
	/// </summary>
	public void CardPicked(int claimId, int typeId)
	{
		ED_GreedCityManager.RefreshHomeScreen = true;

		if (ScreenData.Params.ContainsKey("CardClaimId"))
			ScreenData.Params["CardClaimId"] = claimId.ToString();
		else
			ScreenData.Params.Add("CardClaimId", claimId.ToString());

		if (ScreenData.Params.ContainsKey("CardTypeId"))
			ScreenData.Params["CardTypeId"] = typeId.ToString();
		else
			ScreenData.Params.Add("CardTypeId", typeId.ToString());

		GoToScreen(ScreenName.ViewCard, true);
	}

	public void CollectDiamond(Claim claim)
	{
		// Sends the claim as JSON in a PUT to API/Profile after closing the tile and playing the
		// claim sound. Clearing isCleanRefresh stops an update of the rows from showing a reward
		// tile before the next server response.
		string json = JsonConvert.SerializeObject(claim);
		isCleanRefresh = false;
		ClosePopup();

		transform.GetComponent<AudioSource>().PlayOneShot(ClaimDiamondSFX);

		BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Profile/"), BestHTTP.HTTPMethods.Put, (req, response) => {});
		ED_Helper.HttpInfoAuthorized(request, 2, json);
	}
	#endregion

	#region Popups
	public void TapOnRemainingCheckinsForCard()
    {
        audio.PlayOneShot(ShowMessageBoxSFX, 0.5f);

        CloseAllPopups();
        CardButton.gameObject.SetActive(true);
		CardButton.UpdateText(remainingCheckinsForCard, "UNLOCK A CARD", "perform {0} more check-ins to unlock a card");
    }

	public void TapOnRemainingCheckinsForDiamond()
	{
		audio.PlayOneShot(ShowMessageBoxSFX, 0.5f);

        CloseAllPopups();
		DiamondButton.gameObject.SetActive(true);
		DiamondButton.UpdateText(remainingCheckinsForDiamond, "UNLOCK A DIAMOND", "perform {0} more check-ins to unlock a diamond");
	}

	/// <summary>
	/// Hides every popup and both reward tiles. With showPopup true, it also starts the fade-in by
	/// setting isShowingPopup and stops any hide in progress.
	/// </summary>
	void CloseAllPopups(bool showPopup = true)
    {
        CardButton.gameObject.SetActive(false);
        DiamondButton.gameObject.SetActive(false);
        UnlockButton.gameObject.SetActive(false);
        RemainingCheckinButton.gameObject.SetActive(false);
        CheckinsNotAvailableYet.gameObject.SetActive(false);
        DiamondTile.gameObject.SetActive(false);
        CardTile.gameObject.SetActive(false);

        if (showPopup)
        {
            isShowingPopup = true;
            isHidingUnlocks = false;
        }
    }

	/// <summary>
	/// Starts the hide animation: with the show flags cleared, Update runs the timer backward. The
	/// background stops taking taps at once rather than at the end of the fade.
	/// </summary>
	public void ClosePopup()
    {
        isShowingPopup = false;
        isHidingUnlocks = true;

        isCardTileUnlocked = false;
        isDiamondTileUnlocked = false;

        BlackBackground.interactable = false;
        BlackBackground.blocksRaycasts = false;
    }

    public void ClickOnAvailableCheckins()
    {
        audio.PlayOneShot(ShowMessageBoxSFX, 0.5f);

        CloseAllPopups();
        // For example, 1 gives "you have 1 check-in available", while 0 or 3 use "check-ins".
        string message = String.Format("you have {0} {1} available", availableCheckins, availableCheckins == 1 ? "check-in" : "check-ins");
        RemainingCheckinButton.UpdateText("AVAILABLE CHECKINS", message);
        RemainingCheckinButton.gameObject.SetActive(true);
    }

	public void ClickOnCheckinsNotAvailableYet()
    {
        audio.PlayOneShot(ShowMessageBoxSFX, 0.5f);

        CloseAllPopups();
        CheckinsNotAvailableYet.gameObject.SetActive(true);
    }

    public void ClickOnInstantCheckins()
    {
        // With no instant check-in available, the tap shows the not-available popup instead of the
        // unlock popup.
        if (isInstantCheckinAvailable)
        {
            audio.PlayOneShot(ShowMessageBoxSFX, 0.5f);

            CloseAllPopups();
            UnlockButton.gameObject.SetActive(true);
        }
        else
        {
            ClickOnCheckinsNotAvailableYet();
        }
        
    }

    public void UnlockInstantCheckins()
    {
        InstantCheckinsUnlock unlock = new InstantCheckinsUnlock();
        // Random.Range with int bounds gives an Id from 0 to 254.
        unlock.Id = UnityEngine.Random.Range(0, 255);
        var json = JsonConvert.SerializeObject(unlock);

        BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(ED_Globals.GreedURL + "API/UnlockCheckins/"), BestHTTP.HTTPMethods.Post, (req, response) =>
        {
            if (response == null)
            {
                return;
            }

            if (response.IsSuccess)
            {
                // On success the popup closes, the countdown is cleared, and the list is fetched
                // again so the freed check-ins show. The home screen is flagged to refresh.
                audio.PlayOneShot(SpendDiamondSFX);
                ClosePopup();
                nextCheckinDateTime = null;
				GetNearbyBusinesses();

				ED_GreedCityManager.RefreshHomeScreen = true;
			}
            else
            {
                Debug.Log("UnlockInstantCheckins on GC: " + response.StatusCode);
                // If the body or the message is empty, a generic box with the status code is
                // shown. Otherwise the body is used as the title and Message as the text.
                if (string.IsNullOrEmpty(response.DataAsText) || string.IsNullOrEmpty(response.Message))
                    ED_Helper.ShowMessageBox("UNLOCK FAILED", "Failed code on GC: " + response.StatusCode, "Ok");
                else
                    ED_Helper.ShowMessageBox(response.DataAsText, response.Message, "Ok");
            }
        });
        ED_Helper.HttpInfoAuthorized(request, json);
    }
    #endregion

    /// <summary>
    /// Resets the animation and unlock flags the same way the response handler does, then shows the
    /// retry window, whose Retry runs FindLocation again.
    /// </summary>
    public void UnableToGetLocation()
    {
        FindingAnimation.isFadeIn = false;
        FinishedLoading();

        isDiamondTileUnlocked = false;
        isCardTileUnlocked = false;
        isCleanRefresh = true;
        
        RetryWindow.gameObject.SetActive(true);
    }
}

/// <summary>
/// A plain holder of settable fields for one collectable item and its group.
/// </summary>
internal class CollectItems
{
    public string GroupName { get; set; }
    public int Id { get; set; }
    public int RowId { get; set; }
    public int TypeId { get; set; }
    public int Credits { get; set; }
    public int DiamondsValue { get; set; }
    public string Diamonds { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Location { get; set; }
    public DateTime DateTime { get; set; }
}
