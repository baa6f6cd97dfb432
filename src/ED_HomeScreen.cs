/*
 * Drives the game's home screen: it restores settings and cached profile values, fetches the
 * player's home data from the server, builds a sorted carousel of cards from it, and animates the
 * counters every frame. Start and OnApplicationFocus both enter InitializeScreen. Its settings
 * part runs on every call, but the isStarting flag lets the rest run only once per start. That
 * part either re-renders the JSON cached in ED_GreedCityManager.ScreenData or requests MainHome,
 * whose reply goes through UpdateScreenData. UpdateScreenData stores the values, sets new count-up
 * targets for Update, and rebuilds every card. The claim and switch actions remove a card at once,
 * send a PUT, and set RefreshHomeScreen; several of their callbacks then request the home data
 * again.
 */
using Facebook.Unity;
using BestHTTP;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;
using Firebase;
using Firebase.Analytics;

/// <summary>
/// Every Inspector reference below is used without a null check during InitializeScreen,
/// UpdateScreenData or Update, so each must be assigned on the prefab.
/// </summary>
public class ED_HomeScreen : ED_Screen {

    [Header("PROFILE")]
    public Image ProfileImage;
    public Text Alias;

    public Text Credits;
    public Text CreditsDescription;
    public Text Diamonds;

    public ED_NotificationButton Notifications;
    [Header("TOURNAMENT INFO")]
    public Text Rank;
    public Text RankOrdinal;
    public Text TournamentName;
    [Space(20)]
    public Text Days;
    public Text Hours;
    public Text Minutes;
    public Text Seconds;

    [Header("NOTIFICATIONS")]
    public ED_NotificationButton CheckIn;
    public ED_NotificationButton Income;
    public ED_NotificationButton Empire;
    public ED_NotificationButton Leaderboard;

    public Animator AnimCheckIn;

    [Header("HOME CARD ICONS")]
    public Sprite DiamondsIcon;
    public Sprite LocationIcon;
    public Sprite EmpireIcon;
    public Sprite ReviewIcon;
    public Sprite VideoIcon;
    public Sprite DailyRewardIcon;
    public Sprite CalendarIcon;
    [Space(20)]
    public Text CheckInLabel;

    Texture2D profileTexture;

    [Header("TILE PREFABS")]
    public ED_HomeCard HomeCardPrefab;
    public ED_HomeDeckCard HomeDeckCardPrefab;
    public ED_HomeTournamentCard HomeTournamentCardPrefab;
    public ED_MissionTile MissionTilePrefab;
    public ED_MissionCompleteTile MissionCompletePrefab;
    public ED_BusinessTile BusinessTilePrefab;
    public ED_BusinessTile BusinessFollowTilePrefab;
    public ED_TournamentCountryWinnerTile TournamentCountryWinnerPrefab;
    public ED_HelpTile HelpTilePrefab;
    public ED_DailyRewardTile DailyRewardPrefab;
    public ED_SaveGameTile SignupTile;

    public Transform ScrollerContainer;
    public ED_CarouselToggler Carousel;
    /// <summary>
    /// These hold the values last written to the labels by UpdateCreditsAndDiamonds; ClaimCardItem
    /// adds a card's reward on top of them to get its new targets.
    /// </summary>
    int totalDiamonds;
    int totalCredits;

    [Header("TOGGLES")]
    public ToggleGroup ToggleGroup;
    public Toggle TogglePrefab;

    /// <summary>
    /// Recomputed every frame in Update as the time left until the first instant of the next UTC
    /// month.
    /// </summary>
    TimeSpan remainingTime = new TimeSpan();
    /// <summary>
    /// Drives the two-second count-up; UpdateScreenData and ClaimCardItem reset its
    /// TransitionPosition to 0 to restart the animation toward new targets.
    /// </summary>
    FadeTimer counterTimer = new FadeTimer();
    /// <summary>
    /// Guards the one-time part of InitializeScreen and stays true while a MainHome request is in
    /// flight; OnHomeScreenRequestFinished and OnApplicationFocus clear it.
    /// </summary>
    bool isStarting = false;

    /// <summary>
    /// For each counter, current is where the animation starts, target is where it ends, and last
    /// is the value most recently pushed to the UI, so text is rewritten only when the animated
    /// value changes.
    /// </summary>
    private int currentCredits;
    private int targetCredits;
    private int lastCredits;
    private int currentDiamonds;
    private int targetDiamonds;
    private int lastDiamonds;
    private int currentRank;
    private int targetRank;
    private int lastRank;

    /// <summary>
    /// Passed to counterTimer.UpdateTransition as the direction of the transition; it is set to
    /// true whenever new targets are assigned.
    /// </summary>
    private bool isCountingUp = false;

    Firebase.DependencyStatus dependencyStatus = global::Firebase.DependencyStatus.UnavailableOther;

    [Header("TRANSLATIONS")]
    public Text IncomeHeader;
    public Text EmpireHeader;
    public Text LeaderboardsHeader;

    [Header("SFX")]
    public AudioClip ClaimDiamondSFX;

    /// <summary>
    /// Held in local time (DateTime.Now plus the server's NextCheckin). Until the first data
    /// arrives it keeps its default value, so the check-in label shows no countdown.
    /// </summary>
    DateTime nextCheckinTime;
    /// <summary>
    /// Set before GetFacebookImage so that OnInitComplete, which may run later from the SDK
    /// callback, knows which Graph path to query.
    /// </summary>
    string userProfileURL;


    /// <summary>
    /// Only the three section headers are localized here; card texts come already built from the
    /// server.
    /// </summary>
    void Translate()
    {
        IncomeHeader.text = Language.Get("Income", "HOME");
        EmpireHeader.text = Language.Get("Empire", "HOME");
        LeaderboardsHeader.text = Language.Get("Leaderboards", "HOME");
    }

    /// <summary>
    /// Clearing the back stack makes this screen the root of navigation, which is why OnBackPressed
    /// quits instead of going back.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        ED_GreedCityManager.ResetScreenBackStack();
        ScreenData.Screen = ScreenName.Home;
    }

    /// <summary>
    /// The stored scroll position of the nearby-business list is reset to 0 each time the home
    /// screen starts, so that list opens at its top next time.
    /// </summary>
    protected override void Start() {
        base.Start();
		FirebaseAnalytics.SetCurrentScreen("Home Screen", "ED_HomeScreen");
        PlayerPrefs.SetFloat("NearbyBusinessScrollerPos", 0);
        Translate();
        InitializeScreen();
    }

    void InitializeFirebase() {

          Debug.Log("Enabling data collection.");
          FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
     }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the notification handlers attached
    /// only while this screen is active.
    /// </summary>
    void OnEnable() {
        NotificationService.DidLaunchWithLocalNotificationEvent += DidLaunchWithLocalNotificationEvent;
        NotificationService.DidReceiveLocalNotificationEvent += DidReceiveLocalNotificationEvent;
    }

    void OnDisable() {
        NotificationService.DidLaunchWithLocalNotificationEvent -= DidLaunchWithLocalNotificationEvent;
        NotificationService.DidReceiveLocalNotificationEvent -= DidReceiveLocalNotificationEvent;
    }

    /// <summary>
    /// A notification received while the app is running is only logged; navigation happens just for
    /// notifications that launched the app.
    /// </summary>
    void DidReceiveLocalNotificationEvent(CrossPlatformNotification _notification) {
        if (_notification.UserInfo.Contains("CheckIns")) {
            Debug.Log("YOU HAVE CHECKINS");
        }
    }

    /// <summary>
    /// The two UserInfo checks are independent, so a notification carrying both keys triggers both
    /// navigations, in this order. The business id is converted with Convert.ToInt32, which throws
    /// on non-numeric text, and is stored on SelectedBusiness before BusinessMain opens.
    /// </summary>
    void DidLaunchWithLocalNotificationEvent(CrossPlatformNotification _notification) {
        if (_notification.UserInfo.Contains("CheckIns")) {
            GoToCheckInScreen();
        }

        if (_notification.UserInfo.Contains("UpgradeBusinessId")) {
            ED_GreedCityManager.SelectedBusiness.Id = Convert.ToInt32(_notification.UserInfo["UpgradeBusinessId"].ToString());
            GoToScreen(ScreenName.BusinessMain, true);
        }
    }

    /// <summary>
    /// Regaining focus clears isStarting so InitializeScreen passes its guard again, and sets
    /// RefreshHomeScreen so cached ScreenData is skipped and a fresh MainHome request is made.
    /// </summary>
    void OnApplicationFocus(bool focusStatus) {
        if (focusStatus) {
            isStarting = false;
            ED_GreedCityManager.RefreshHomeScreen = true;
            InitializeScreen();
        }
    }

    /// <summary>
    /// Everything above the isStarting guard (fullscreen, notification preferences, sound) runs on
    /// every call; the login check, caches and data load run only when the guard is clear.
    /// </summary>
    void InitializeScreen() {

        // PlayerPrefs stores these booleans as 1 or 0. Defaults: fullscreen off, check-in and
        // upgrade notifications enabled with sound, vibration off.
        ED_GreedCityManager.isFullscreenEnabled = PlayerPrefs.GetInt("isFullscreenEnabled", 0) == 1;
        Screen.fullScreen = ED_GreedCityManager.isFullscreenEnabled;

        ED_GreedCityManager.NotificationCheckin.isEnabled = PlayerPrefs.GetInt("NotificationCheckinEnabled", 1) == 1;
        ED_GreedCityManager.NotificationCheckin.isSound = PlayerPrefs.GetInt("NotificationCheckinSound", 1) == 1;
        ED_GreedCityManager.NotificationCheckin.isVibrate = PlayerPrefs.GetInt("NotificationCheckinVibrate", 0) == 1;

        ED_GreedCityManager.NotificationUpgrade.isEnabled = PlayerPrefs.GetInt("NotificationUpgradeEnabled", 1) == 1;
        ED_GreedCityManager.NotificationUpgrade.isSound = PlayerPrefs.GetInt("NotificationUpgradeSound", 1) == 1;
        ED_GreedCityManager.NotificationUpgrade.isVibrate = PlayerPrefs.GetInt("NotificationUpgradeVibrate", 0) == 1;

        // Disabling SFX mutes all audio by setting the global AudioListener volume to 0, not just
        // the sound effects.
        if (PlayerPrefs.GetInt("isSFXEnabled", 1) == 1) {
            ED_GreedCityManager.isSFXEnabled = true;
            AudioListener.volume = 1;
        } else {
            ED_GreedCityManager.isSFXEnabled = false;
            AudioListener.volume = 0;
        }

        if (isStarting) return;
        isStarting = true;

        // A missing or 0 isLoggedIn flag sends the player to the welcome screen, and nothing else
        // in this method runs.
        if (PlayerPrefs.GetInt("isLoggedIn",0) == 0) {
            SignPlayerOut();
        } else {
            // A UserId of -1, the default, means no stored id, and then Player.Id is left
            // unchanged.
            int userID = PlayerPrefs.GetInt("UserId", -1);
            if (userID != -1) {
                ED_GreedCityManager.Player.Id = userID;
                if (ED_GreedCityManager.Player.Id == -1) {
                    SignPlayerOut();
                    return;
                }
            }

            // The stored language code is updated before the PUT is sent, so this block runs once
            // per language change whatever the request's outcome; OnSaveLanguageRequestFinished
            // shows an error box if the server rejects it.
            if (PlayerPrefs.GetString("CurrentLanguage", "EN") != Language.CurrentLanguage().ToString()) {
                Debug.Log("LANGUAGE HAS CHANGED, UPDATING SERVER");
                Debug.Log("CURRENT LANGUAGE: " + PlayerPrefs.GetString("CurrentLanguage", "EN"));
                Debug.Log("NEW LANGUAGE: " + Language.CurrentLanguage().ToString());
                PlayerPrefs.SetString("CurrentLanguage", Language.CurrentLanguage().ToString());
                PlayerLanguage language = new PlayerLanguage();
                language.LanugageCode = Language.CurrentLanguage().ToString();
                string jsonString = JsonConvert.SerializeObject(language);
                HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Language/"), HTTPMethods.Put, OnSaveLanguageRequestFinished);
                ED_Helper.HttpInfoAuthorized(request, jsonString);
				FirebaseAnalytics.SetUserProperty("Language", Language.CurrentLanguage().ToString());
            }

            // RateUsCount works as a first-run marker. At 0 the current version is recorded
            // silently and the count becomes 1. Later, a version change (for example LastVersion 5
            // and VersionNum 6) stores 6 and opens What's New, returning before any data load.
            int rateUsCount = PlayerPrefs.GetInt("RateUsCount", 0);

           if (rateUsCount > 0) {
                if (PlayerPrefs.GetInt("LastVersion", 0) != ED_GreedCityManager.VersionNum) {
                    PlayerPrefs.SetInt("LastVersion", ED_GreedCityManager.VersionNum);
                    GoToScreen(ScreenName.WhatsNew, true);
                    return;
                }
            } else {
                PlayerPrefs.SetInt("LastVersion", ED_GreedCityManager.VersionNum);
            }

            if (rateUsCount == 0) PlayerPrefs.SetInt("RateUsCount", rateUsCount + 1);
            ED_FacebookManager.Instance.InitFB();

            // Paired with MainMenuBar.EndLoading, which UpdateScreenData calls once data has been
            // rendered.
            MainMenuBar.StartLoading();

            // The cached alias is shown at once; "Loading..." appears only when none was stored,
            // and the server alias later replaces either.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("Alias"))) Alias.text = "Loading..."; else Alias.text = PlayerPrefs.GetString("Alias");

            ED_GreedCityManager.Player.Alias = Alias.text;
            ED_GreedCityManager.Player.Credits = PlayerPrefs.GetInt("Credits", 0);
            ED_GreedCityManager.Player.Diamonds = PlayerPrefs.GetInt("Diamonds", 0);

            // Seeding current values from the cache makes the count-up in Update start from the
            // last known numbers rather than from zero.
            currentCredits = ED_GreedCityManager.Player.Credits;
            currentDiamonds = ED_GreedCityManager.Player.Diamonds;
            currentRank = PlayerPrefs.GetInt("Rank", 0);
            UpdateCreditsAndDiamonds(ED_GreedCityManager.Player.Diamonds, ED_GreedCityManager.Player.Credits);
            UpdateRank(currentRank);

            TournamentName.text = PlayerPrefs.GetString("TournamentName", "updating tournament info..");

            // Generated only once per install and then reused. A 36-character GUID string loses
            // its first 5 characters, leaving 31, and gets the 5-character prefix, giving 36
            // characters again.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("GGG", ""))) {
				
                string GCId = Guid.NewGuid().ToString();

                GCId = GCId.Remove(0, 5);

                GCId = "ST19_" + GCId;

                PlayerPrefs.SetString("GGG", GCId);
            }


            // Registers alert, badge and sound permissions, then clears existing notifications and
            // the icon badge each time the home screen initializes.
            NPBinding.NotificationService.RegisterNotificationTypes((NotificationType.Alert | NotificationType.Badge | NotificationType.Sound));
            NPBinding.NotificationService.ClearNotifications();

            NPBinding.Utility.SetApplicationIconBadgeNumber(0);

            // All badge counters are zeroed here and refilled from the server counts in
            // UpdateScreenData.
            Notifications.UpdateNotifications(0);
            CheckIn.UpdateNotifications(0);
            Income.UpdateNotifications(0);
            Empire.UpdateNotifications(0);
            Leaderboard.UpdateNotifications(0);

            // Cached data plus RefreshHomeScreen true means fetch and clear the flag; cached data
            // with no flag means re-render the cache without a request; no cache means fetch.
            if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData)) {
                if (ED_GreedCityManager.RefreshHomeScreen) {
                    ED_GreedCityManager.RefreshHomeScreen = false;
                    GetHomeScreenDetails();
                } else UpdateScreenData(ED_GreedCityManager.ScreenData);
            } else GetHomeScreenDetails();
			
			this.Firebase();


        }
    }

    void Firebase() {
    }



    /// <summary>
    /// Null responses (no reply from the request) are ignored silently; only a non-success reply
    /// shows the error box.
    /// </summary>
    private void OnSaveLanguageRequestFinished(HTTPRequest originalRequest, HTTPResponse response) {

        MainMenuBar.EndLoading();

        if (response == null) {
            return;
        }

        if (!response.IsSuccess) {
            ED_Helper.ShowMessageBox("ERROR", "unable to save settings, please try again", "Ok");
        }

    }

    /// <summary>
    /// Replacing Player with a new LocalPlayer and resetting the stored id, login flag and alias
    /// means the next start takes the signed-out branch of InitializeScreen.
    /// </summary>
    private void SignPlayerOut() {
        ED_GreedCityManager.Player = new LocalPlayer();
        PlayerPrefs.SetInt("UserId",-1);
        PlayerPrefs.SetInt("isLoggedIn", 0);
        PlayerPrefs.SetString("Alias", "");
        ED_GreedCityManager.ResetScreenBackStack();
        ED_GreedCityManager.GoToScreen(ScreenName.WelcomeScreen, ScreenData, false);
    }

    /// <summary>
    /// This is the root screen after ResetScreenBackStack, so back exits the application.
    /// </summary>
    public override void OnBackPressed() {
        Application.Quit();
    }

    /// <summary>
    /// Example: at 15 March 10:00 UTC, AddMonths(1) gives 15 April, monthEnd becomes 1 April 00:00,
    /// and the labels show 16 days 14 hours. On 31 January, AddMonths gives the end of February, so
    /// monthEnd is still 1 March.
    /// </summary>
    public override void Update() {
        base.Update();
        DateTime month = DateTime.UtcNow.AddMonths(1);
        DateTime monthEnd = new DateTime(month.Year, month.Month, 1, 0, 0, 0);
        remainingTime = monthEnd.Subtract(DateTime.UtcNow);

        Days.text = remainingTime.Days.ToString();
        Hours.text = remainingTime.Hours.ToString();
        Minutes.text = remainingTime.Minutes.ToString();
        Seconds.text = remainingTime.Seconds.ToString();

        // The format narrows as time runs down: 1h 5m 3s shows hours, 4m 10s drops hours, and
        // under a minute it shows a localized word with singular "second" only for exactly 1.
        TimeSpan checkintime = nextCheckinTime - DateTime.Now;
        if (checkintime.TotalSeconds > 0) {
            if (checkintime.Hours > 0) {
                CheckInLabel.text = Language.Get("Check in", "HOME") + Environment.NewLine + string.Format("{0}h {1}m {2}s", checkintime.Hours, checkintime.Minutes, checkintime.Seconds);
            } else {
                if (checkintime.Minutes > 0) CheckInLabel.text = Language.Get("Check in", "HOME") + Environment.NewLine + string.Format("{0}m {1}s", checkintime.Minutes, checkintime.Seconds);
                else CheckInLabel.text = Language.Get("Check in", "HOME") + Environment.NewLine + string.Format("{0} {1}", checkintime.Seconds, checkintime.Seconds == 1 ? Language.Get("second", "HOME") : Language.Get("seconds", "HOME"));
            }

        } else {
            CheckInLabel.text = Language.Get("Check in", "HOME");
        }

        // Mathf.SmoothStep clamps its t to 0–1 and eases between the two values; the cast
        // truncates. Example: current 100, target 200, position 0.5 gives 150.
        counterTimer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(2), isCountingUp);
        int credit = (int)Mathf.SmoothStep(currentCredits, targetCredits, counterTimer.TransitionPosition);
        if (credit == targetCredits) credit = targetCredits;
        int diamond = (int)Mathf.SmoothStep(currentDiamonds, targetDiamonds, counterTimer.TransitionPosition);
        if (diamond == targetDiamonds) diamond = targetDiamonds;
        int rank = (int)Mathf.SmoothStep(currentRank, targetRank, counterTimer.TransitionPosition);
        if (rank == targetRank) rank = targetRank;
        // Credits and diamonds share one update call, so a change in either rewrites both labels.
        if (credit != lastCredits || diamond != lastDiamonds) {
            lastCredits = credit;
            lastDiamonds = diamond;
            UpdateCreditsAndDiamonds(diamond, credit);
        }

        if (rank != lastRank) {
            lastRank = rank;
            UpdateRank(rank);
        }
    }

    /// <summary>
    /// Setting isStarting here blocks InitializeScreen from sending a second MainHome request until
    /// this one's callback clears it.
    /// </summary>
    public void GetHomeScreenDetails() {
        isStarting = true;

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/MainHome/"), HTTPMethods.Get, OnHomeScreenRequestFinished);
        ED_Helper.HttpInfoAuthorized(request, 2);
    }

    /// <summary>
    /// A successful body is cached raw in ScreenData so later InitializeScreen calls can render
    /// without the network. A 401 loads the CreateAlias scene; other failures and null responses
    /// change nothing else.
    /// </summary>
    private void OnHomeScreenRequestFinished(HTTPRequest originalRequest, HTTPResponse response) {
        isStarting = false;
        if (response == null) {
            return;
        }

        if (response.IsSuccess) {
            ED_GreedCityManager.ScreenData = response.DataAsText;
            UpdateScreenData(response.DataAsText);
            MainMenuBar.UpdateMenuDetails();
        } else {
            if (response.StatusCode == 401) {
                SceneManager.LoadScene("CreateAlias");
            }
        }
    }

    /// <summary>
    /// Builds a one-shot notification with no repeat and a badge of 1 on both platforms. Its
    /// UserInfo carries a DailyRewardId entry taken from SelectedBusiness.Id; the caller schedules
    /// it and keeps its id.
    /// </summary>
    CrossPlatformNotification CreateNotification(DateTime dateTime, string message) {

        IDictionary dict = new Dictionary<string, string>();

        dict["DailyRewardId"] = ED_GreedCityManager.SelectedBusiness.Id.ToString();

        CrossPlatformNotification.iOSSpecificProperties iOSProperties = new CrossPlatformNotification.iOSSpecificProperties();
        iOSProperties.HasAction = true;
        iOSProperties.AlertAction = message;
        iOSProperties.BadgeCount = 1;

        CrossPlatformNotification.AndroidSpecificProperties androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
        androidProperties.ContentTitle = "Greed City";
        androidProperties.TickerText = message;
        androidProperties.LargeIcon = "GameIcon.png";
        androidProperties.BadgeCount = 1;

        CrossPlatformNotification notification = new CrossPlatformNotification();

        notification.AlertBody = message;
        notification.FireDate = dateTime;
        notification.RepeatInterval = eNotificationRepeatInterval.NONE;
        notification.UserInfo = dict;
        notification.SoundName = "dailyReward.wav";
        notification.iOSProperties = iOSProperties;
        notification.AndroidProperties = androidProperties;

        return notification;

    }

    /// <summary>
    /// Resetting the transition to 0 restarts the count-up from the current values toward the
    /// targets set below.
    /// </summary>
    private void UpdateScreenData(string response) {
        counterTimer.TransitionPosition = 0f;

        MainMenuBar.EndLoading();

        // Deserialization failures from JsonConvert propagate out of this method, before any state
        // below is touched.
        var jsonData = JsonConvert.DeserializeObject<Home>(response);

        ED_GreedCityManager.Player.Alias = jsonData.Alias;
        ED_GreedCityManager.Player.Credits = jsonData.Credits;
        ED_GreedCityManager.Player.Diamonds = jsonData.Diamonds;

        isCountingUp = true;
        targetCredits = jsonData.Credits;
        targetDiamonds = jsonData.Diamonds;
        targetRank = jsonData.TournamentRank;

        Alias.text = jsonData.Alias;

        // Every displayed value is also stored in PlayerPrefs, which is what InitializeScreen
        // reads to show numbers before the next reply arrives.
        PlayerPrefs.SetString("Alias", jsonData.Alias);
        PlayerPrefs.SetInt("Credits", jsonData.Credits);
        PlayerPrefs.SetInt("Diamonds", jsonData.Diamonds);
        PlayerPrefs.SetInt("Rank", jsonData.TournamentRank);
        PlayerPrefs.SetString("TournamentName", jsonData.TournamentName);
        PlayerPrefs.SetInt("NumCheckins", jsonData.NumCheckins);

        TournamentName.text = jsonData.TournamentName;

        // The check-in animator is only ever switched on here, when at least one check-in
        // notification is pending.
        if (jsonData.CheckInNotifications > 0) AnimCheckIn.enabled = true;

        // An unlocked achievement with a non-zero AchievementId passes its ids through
        // ScreenData.Params and opens the Achievement screen while the rest of this method still
        // runs.
        if (jsonData.AchievementUnlocked != null) {
            if (jsonData.AchievementUnlocked.AchievementId != 0) {


                ScreenData.Params.Add("Id", jsonData.AchievementUnlocked.Id.ToString());
                ScreenData.Params.Add("AchievementId", jsonData.AchievementUnlocked.AchievementId.ToString());
                GoToScreen(ScreenName.Achievement, true);
            }
        }

        Notifications.UpdateNotifications(jsonData.Notificatinos);
        CheckIn.UpdateNotifications(jsonData.CheckInNotifications);
        Income.UpdateNotifications(jsonData.IncomeNotifications);
        Empire.UpdateNotifications(jsonData.EmpireNotifications);
        Leaderboard.UpdateNotifications(jsonData.LeaderboardNotifications);

        // DestroyImmediate removes the old toggles in this frame, before the new cards below
        // create theirs, so the group never mixes old and new entries.
        Toggle[] toggles = ToggleGroup.transform.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggles.Length; i++) {
            DestroyImmediate(toggles[i].gameObject);
        }

        Carousel.Cleanup();

        int cardIndex = 0;

        // Cards of every kind are collected here, each with a RandomNum set from a server
        // priority, a fixed value or a random range, and are then ordered together by the sort
        // below.
        List<ED_HomeCardBase> objects = new List<ED_HomeCardBase>();

        // DECK OF CARD
        if (jsonData.DeckCards.Count > 0)
        {
            ED_HomeDeckCard hdc = Instantiate(HomeDeckCardPrefab);
            hdc.Description.text = jsonData.DeckCards[0].Description;
            hdc.RandomNum = 1;
            if (jsonData.DeckCards.Count > 1) hdc.Header.text = string.Format("BONUS CARD - 1 OF {0}", jsonData.DeckCards.Count);
            hdc.BonusId = jsonData.DeckCards[0].Id;
            

            objects.Add(hdc);

        }

        // ADD THE TOURNAMENT WINNERS
        if (jsonData.TournamentWinner != null)
        {
            ED_TournamentCountryWinnerTile tournamentWinner = Instantiate(TournamentCountryWinnerPrefab);
            tournamentWinner.Alias.text = jsonData.TournamentWinner.Alias;
            tournamentWinner.HeaderLine1.text = jsonData.TournamentWinner.Country;
            tournamentWinner.HeaderLine2.text = jsonData.TournamentWinner.Tournament;
            tournamentWinner.Description.text = jsonData.TournamentWinner.PlayerInfo;
            tournamentWinner.TournamentId = jsonData.TournamentWinner.TournamentId;
            tournamentWinner.UserId = jsonData.TournamentWinner.UserId;
            // Random.Range with integer bounds excludes the maximum, so this yields 3, 4, 5 or 6.
            tournamentWinner.RandomNum = UnityEngine.Random.Range(3, 7);


            // The texture is passed as the request Tag for the download callback to fill; Graph
            // URLs use the overload with the two extra boolean flags, other URLs the plain one.
            if (jsonData.TournamentWinner.Thumbnail != null) {
                tournamentWinner.ProfileTexture = new Texture2D(128, 128);
                tournamentWinner.ProfileTexture = Instantiate(ED_GreedCityManager.DefaultPlayerImage);
                if (jsonData.TournamentWinner.Thumbnail.StartsWith("https://graph")) {
                    HTTPRequest fbrequest = new HTTPRequest(new System.Uri(jsonData.TournamentWinner.Thumbnail), false, true, ED_Helper.ImageDownloaded);
                    fbrequest.Tag = tournamentWinner.ProfileTexture;
                    fbrequest.Send();

                } else {
                    HTTPRequest request = new HTTPRequest(new System.Uri(jsonData.TournamentWinner.Thumbnail), ED_Helper.ImageDownloaded);
                    request.Tag = tournamentWinner.ProfileTexture;
                    request.Send();
                }
            }


            objects.Add(tournamentWinner);

        }

        // ADD THE LEADERBOARDS
        foreach (HomeCardTournamentCard item in jsonData.TournamentCard)
        {
            ED_HomeTournamentCard tournamentCard = Instantiate(HomeTournamentCardPrefab);
            tournamentCard.Header.text = item.Header;
            tournamentCard.Line2.text = item.Line2;
            tournamentCard.Type.text = item.Type;
            tournamentCard.Description = item.Description;
            tournamentCard.StateId = item.StateId;
            tournamentCard.CountryId = item.CountryId;
            tournamentCard.TypeId = item.TypeId;
            tournamentCard.lastUsedId = item.TypeId;
            tournamentCard.RandomNum = 5;

            LoadPlayerData(item, tournamentCard, 0);

            if (item.Players.Count > 1) LoadPlayerData(item, tournamentCard, 1); else tournamentCard.Players[1].Hide();
            if (item.Players.Count > 2) LoadPlayerData(item, tournamentCard, 2); else tournamentCard.Players[2].Hide();

            objects.Add(tournamentCard);
        }

        // ADD THE TIPS
        if (jsonData.Tips.Count > 0)
        {
            ED_HelpTile helpTile = Instantiate(HelpTilePrefab);
            // The integer Range excludes its maximum, giving a valid start index from 0 to
            // Count−1.
            helpTile.SelectedTipId = UnityEngine.Random.Range(0, jsonData.Tips.Count);
            helpTile.Tips = jsonData.Tips;
            helpTile.ViewNextTip();
            helpTile.RandomNum = jsonData.TipsPriority;
            helpTile.HomeScreen = this;

            objects.Add(helpTile);

        }

        // ADD THE CARD TILES
        foreach (HomeCardItem homeCardItem in jsonData.Cards)
        {
            ED_HomeCard homeCard = Instantiate(HomeCardPrefab);

            homeCard.HomeScreen = this;
            homeCard.Header.text = homeCardItem.Header;
            homeCard.Description.text = homeCardItem.Description;

            homeCard.Line1.text = homeCardItem.Line1;
            homeCard.Line2.text = homeCardItem.Line2;
            homeCard.Line3.text = homeCardItem.Line3;
            homeCard.Id = homeCardItem.Id;
            homeCard.TypeId = homeCardItem.TypeId;
            homeCard.URL = homeCardItem.URL;


            homeCard.LoadImage(homeCardItem.IconName);

            homeCard.Diamonds = homeCardItem.Diamonds;
            homeCard.Credits = homeCardItem.Credits;
            homeCard.UpdateText();

            homeCard.RandomNum = homeCardItem.Priority;

            objects.Add(homeCard);

        }

        // ADD THE MISSION TILES
        foreach (MissionTile missionTileInfo in jsonData.MissionTiles)
        {
            ED_MissionTile missionTile = Instantiate(MissionTilePrefab);

            missionTile.HomeScreen = this;

            missionTile.Header.text = missionTileInfo.Header;
            missionTile.Mission.text = missionTileInfo.Mission;
            missionTile.Info.text = missionTileInfo.Info;
            missionTile.Reward.text = missionTileInfo.Reward;
            missionTile.BottomBarText.text = missionTileInfo.BottomBarMessage;
            missionTile.Id = missionTileInfo.Id;
            missionTile.TypeId = missionTileInfo.TypeId;
            missionTile.URL = missionTileInfo.URL;
            missionTile.LoadImage(missionTileInfo.IconName);
            missionTile.RandomNum = missionTileInfo.Priority;
            missionTile.BackTileMessage.text = missionTileInfo.BackTileMessage;
            missionTile.Reward.text = missionTileInfo.Reward;

            missionTile.UpdateText();

            objects.Add(missionTile);

        }

        // ADD THE MISSION COMPLETE TILES
        foreach (MissionCompleteTile missionCompleteTileInfo in jsonData.MissionCompleteTiles)
        {
            ED_MissionCompleteTile missionCompleteTile = Instantiate(MissionCompletePrefab);

                missionCompleteTile.HomeScreen = this;

                missionCompleteTile.Header.text = missionCompleteTileInfo.Header;
                missionCompleteTile.Mission.text = missionCompleteTileInfo.Mission;
                missionCompleteTile.Info.text = missionCompleteTileInfo.Info;
                missionCompleteTile.Reward.text = missionCompleteTileInfo.Reward;

                missionCompleteTile.BottomBar.text = missionCompleteTileInfo.BottomBarMessage;
                missionCompleteTile.Id = missionCompleteTileInfo.Id;
                missionCompleteTile.RandomNum = missionCompleteTileInfo.Priority;
                missionCompleteTile.Reward.text = missionCompleteTileInfo.Reward;
                missionCompleteTile.UpdateText();

                missionCompleteTile.TypeId = missionCompleteTileInfo.TypeId;
                // Only TypeId 2 swaps in the calendar icon; other types keep the prefab's image.
                if (missionCompleteTileInfo.TypeId == 2) missionCompleteTile.Image.sprite = CalendarIcon;

            objects.Add(missionCompleteTile);

        }

        //CHECK DAILY REWARD
        if (jsonData.DailyReward != null)
        {
            ED_DailyRewardTile dailyRewardTile = Instantiate(DailyRewardPrefab);
            dailyRewardTile.RandomNum = jsonData.DailyReward.Priority;
            dailyRewardTile.Header.text = jsonData.DailyReward.Header = "DAILY REWARDS";
            dailyRewardTile.Mission.text = jsonData.DailyReward.Info;
            dailyRewardTile.Reward.text = jsonData.DailyReward.Reward;
            // The tile's end time is kept in UTC, while the notification below is scheduled in
            // local time for the same remaining span.
            dailyRewardTile.EndDateTime = DateTime.UtcNow.Add(jsonData.DailyReward.RemainingTime);
            dailyRewardTile.HomeScreen = this;

            // Any previously stored daily-reward notification is cancelled before a new one is
            // scheduled and its id stored, so at most one such reminder is pending; nothing is
            // scheduled when no time remains.
            if (jsonData.DailyReward.RemainingTime > TimeSpan.Zero)
            {
                string dailyRewardId = PlayerPrefs.GetString("DailyRewardId", null);
                if (!string.IsNullOrEmpty(dailyRewardId)) NPBinding.NotificationService.CancelLocalNotification(dailyRewardId);

                DateTime fTime = DateTime.Now.Add(jsonData.DailyReward.RemainingTime);

                CrossPlatformNotification notification = CreateNotification(fTime, "You've unlocked a Daily Reward");

                NPBinding.NotificationService.ScheduleLocalNotification(notification, "DailyReward", ED_GreedCityManager.SelectedBusiness.Id);

                PlayerPrefs.SetString("DailyRewardId", notification.GetNotificationID());
            }


            objects.Add(dailyRewardTile);

        }

        // At most three businesses fill Row1–Row3; any further entries advance the counter but
        // touch no row. Rows 2 and 3 are activated only when data reaches them, and Tips is shown
        // for two or fewer, for example two businesses gives Row1, Row2 and Tips.
        foreach (BusinessTileInfo businessTileInfo in jsonData.BusinessTiles)
        {
            ED_BusinessTile businessTile = Instantiate(BusinessTilePrefab);
            businessTile.RandomNum = businessTileInfo.Priority;

            businessTile.HeaderLine1.text = businessTileInfo.HeaderLine1;
            businessTile.HeaderLine2.text = businessTileInfo.HeaderLine2;

            businessTile.Description.text = businessTileInfo.Type;

            int row = 1;
            foreach (BusinessTileBusinessInfo businessInfo in businessTileInfo.Businesses)
            {
                if (row == 1) {
                    businessTile.Row1.BusinessId = businessInfo.Id;
                    businessTile.Row1.Name.text = businessInfo.Name;
                    businessTile.Row1.Location.text = businessInfo.Location;
                    businessTile.Row1.Description.text = businessInfo.Description;
                    businessTile.Row1.TimeRemaining = businessInfo.EndTime.ToLocalTime();
                    businessTile.Row1.Screen = this;
                }

                if (row == 2) {
                    businessTile.Row2.BusinessId = businessInfo.Id;
                    businessTile.Row2.Name.text = businessInfo.Name;
                    businessTile.Row2.Location.text = businessInfo.Location;
                    businessTile.Row2.Description.text = businessInfo.Description;
                    businessTile.Row2.TimeRemaining = businessInfo.EndTime.ToLocalTime();
                    businessTile.Row2.Screen = this;
                    businessTile.Row2.gameObject.SetActive(true);
                }

                if (row == 3) {
                    businessTile.Row3.BusinessId = businessInfo.Id;
                    businessTile.Row3.Name.text = businessInfo.Name;
                    businessTile.Row3.Location.text = businessInfo.Location;
                    businessTile.Row3.Description.text = businessInfo.Description;
                    businessTile.Row3.TimeRemaining = businessInfo.EndTime.ToLocalTime();
                    businessTile.Row3.Screen = this;
                    businessTile.Row3.gameObject.SetActive(true);
                }

                row++;
            }

            businessTile.Tips.enabled = businessTileInfo.Businesses.Count <= 2;
            objects.Add(businessTile);

        }

        // Same three-row filling as the business tiles above, built from the follow prefab and the
        // BusinessFollowTiles list.
        foreach (BusinessTileInfo businessTileInfo in jsonData.BusinessFollowTiles)
        {
            ED_BusinessTile followCard = Instantiate(BusinessFollowTilePrefab);
            followCard.RandomNum = businessTileInfo.Priority;

            followCard.HeaderLine1.text = businessTileInfo.HeaderLine1;
            followCard.HeaderLine2.text = businessTileInfo.HeaderLine2;

            followCard.Description.text = businessTileInfo.Type;

            int row = 1;
            foreach (BusinessTileBusinessInfo businessInfo in businessTileInfo.Businesses)
            {

                if (row == 1) {
                    followCard.Row1.BusinessId = businessInfo.Id;
                    followCard.Row1.Name.text = businessInfo.Name;
                    followCard.Row1.Location.text = businessInfo.Location;
                    followCard.Row1.Description.text = businessInfo.Description;
                    followCard.Row1.TimeRemaining = businessInfo.EndTime.ToLocalTime();
                    followCard.Row1.Screen = this;
                }

                if (row == 2) {
                    followCard.Row2.BusinessId = businessInfo.Id;
                    followCard.Row2.Name.text = businessInfo.Name;
                    followCard.Row2.Location.text = businessInfo.Location;
                    followCard.Row2.Description.text = businessInfo.Description;
                    followCard.Row2.TimeRemaining = businessInfo.EndTime.ToLocalTime();
                    followCard.Row2.Screen = this;
                    followCard.Row2.gameObject.SetActive(true);
                }

                if (row == 3) {
                    followCard.Row3.BusinessId = businessInfo.Id;
                    followCard.Row3.Name.text = businessInfo.Name;
                    followCard.Row3.Location.text = businessInfo.Location;
                    followCard.Row3.Description.text = businessInfo.Description;
                    followCard.Row3.TimeRemaining = businessInfo.EndTime.ToLocalTime();
                    followCard.Row3.Screen = this;
                    followCard.Row3.gameObject.SetActive(true);
                }

                row++;

            }

            followCard.Tips.enabled = businessTileInfo.Businesses.Count <= 2;
            objects.Add(followCard);

        }

        // Add sign up card
        if (!jsonData.isRegistered)
        {
            ED_SaveGameTile saveGameTile = Instantiate(SignupTile);
            saveGameTile.HomeScreen = this;
            // The integer Range excludes 100, so the sign-up card gets a value from 2 to 99.
            saveGameTile.RandomNum = UnityEngine.Random.Range(2, 100);
            objects.Add(saveGameTile);
        }

        // SORT THE WHOLE DANG THING
        IComparer<ED_HomeCardBase> comparer = new ED_IntCompare();
        objects.Sort(comparer);

        foreach (ED_HomeCardBase card in objects)
        {
            // Passing false keeps each prefab's local layout under the scroller. Only the first
            // card's toggle starts on, and each later card is shifted 1500 units per index on both
            // offsets: index 2 moves both edges by 3000, keeping its width.
            card.transform.SetParent(ScrollerContainer, false);
            card.HomeScreen = this;
            card.Initialize();
            card.SetToggle(cardIndex == 0);
            if (cardIndex > 0) {
                card.Rect.offsetMin = new Vector2(card.Rect.offsetMin.x + 1500 * cardIndex, card.Rect.offsetMin.y);
                card.Rect.offsetMax = new Vector2(card.Rect.offsetMax.x + 1500 * cardIndex, card.Rect.offsetMax.y);
            }
            cardIndex++;
        }

        // Called once after all cards are placed so the carousel picks up the new set.
        Carousel.RefreshAfterRemovingItem();


        // Stored in local time to match the DateTime.Now subtraction in Update.
        nextCheckinTime = DateTime.Now + jsonData.NextCheckin;


        if (jsonData.ProfileURL != null) {
            userProfileURL = jsonData.ProfileURL;


            // Facebook Graph URLs go through the FB SDK in GetFacebookImage; other URLs are
            // downloaded into profileTexture, which ImageDownloadedMainProfile fills through the
            // request Tag.
            if (userProfileURL.Contains("graph.facebook.com"))
                GetFacebookImage();
            else
            {
                profileTexture = new Texture2D(128, 128);
                HTTPRequest request = new HTTPRequest(new System.Uri(jsonData.ProfileURL), ImageDownloadedMainProfile);
                request.Tag = profileTexture;
                request.Send();
            }
        }

        // With no ProfileURL in the reply, a thumbnail cached on Player by an earlier download is
        // reused.
        if (ED_GreedCityManager.Player.Thumbnail != null && jsonData.ProfileURL == null) ProfileImage.sprite = ED_GreedCityManager.Player.Thumbnail;



    }

    /// <summary>
    /// The FB SDK is initialized only when needed; either way OnInitComplete issues the Graph call
    /// with userProfileURL.
    /// </summary>
    public void GetFacebookImage() {
        profileTexture = new Texture2D(128, 128);

        if (!FB.IsInitialized)
            FB.Init(OnInitComplete);
        else
            OnInitComplete();
    }

    private void OnInitComplete() {
        FB.API(userProfileURL, HttpMethod.GET, DealWithProfilePicture);

    }

    /// <summary>
    /// On success the returned texture becomes a sprite covering its whole rectangle with a centred
    /// pivot and is cached on Player for later screens; errors are only logged.
    /// </summary>
    void DealWithProfilePicture(IGraphResult result) {
        if (result.Error == null) {
            profileTexture = result.Texture;
            ProfileImage.sprite = Sprite.Create(profileTexture, new Rect(0.0f, 0.0f, profileTexture.width, profileTexture.height), new Vector2(0.5f, 0.5f));
            ED_GreedCityManager.Player.Thumbnail = ProfileImage.sprite;
        } else Debug.Log("PROBLEM GETTING FACEBOOK PROFILE PIC " + result.Error);
    }

    /// <summary>
    /// A successful reply is used only when it has a "server" header or a PNG or JPEG content-type.
    /// LoadImage then loads the bytes into the tagged texture, the same object as profileTexture,
    /// resizing it to the image.
    /// </summary>
    public void ImageDownloadedMainProfile(HTTPRequest req, HTTPResponse resp) {
        switch (req.State) {

            case HTTPRequestStates.Finished:
                if (resp.IsSuccess) {

                    Texture2D tex = req.Tag as Texture2D;
                    
                    bool isValid = false;

                    if(resp.HasHeader("server"))
                    {
                        isValid = true;
                    } else if(resp.HasHeaderWithValue("content-type", "image/png") || resp.HasHeaderWithValue("content-type", "image/jpeg"))
                    {
                        isValid = true;
                    }

                    if (isValid == true)
                    {

                        tex.LoadImage(resp.Data);
                        ProfileImage.sprite = Sprite.Create(profileTexture, new Rect(0.0f, 0.0f, profileTexture.width, profileTexture.height), new Vector2(0.5f, 0.5f));
                        ED_GreedCityManager.Player.Thumbnail = ProfileImage.sprite;
                    }
                }
                else
                {
                    Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                    resp.StatusCode,
                                                    resp.Message,
                                                    resp.DataAsText));
                }
                break;


            // The remaining request states are only logged, and the profile image keeps whatever
            // sprite it had.
            case HTTPRequestStates.Error:
                Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                break;

            case HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");
                break;

            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("Connection Timed Out!");
                break;

            case HTTPRequestStates.TimedOut:
                Debug.LogError("Processing the request Timed Out!");
                break;
        }
    }

    /// <summary>
    /// Fills one player slot of a tournament card. slot must be below both item.Players.Count
    /// and card.Players length.
    /// </summary>
    private static void LoadPlayerData(HomeCardTournamentCard item, ED_HomeTournamentCard card, int slot) {

        card.Players[slot].Alias.text = item.Players[slot].Alias;
        card.Players[slot].UserId = item.Players[slot].UserId;
        // Positive counts get a green "+", negatives are red, and zero is rewritten below to green
        // "0 credits" with no plus. Examples: 5 gives "+5 credits", 1 gives "+1 credit", −3 gives
        // red "-3 credits".
        if (item.Players[slot].Credits >= 0) card.Players[slot].Credits.text = string.Format("<color=#00FF43FF>+{0} {1}</color>", item.Players[slot].Credits, item.Players[slot].Credits == 1 ? Language.Get("credit", "HOME") : Language.Get("credits", "HOME"));
        else card.Players[slot].Credits.text = string.Format("<color=red>{0} {1}</color>", item.Players[slot].Credits, item.Players[slot].Credits == 1 ? Language.Get("credit", "HOME") : Language.Get("credits", "HOME"));
        if (item.Players[slot].Credits == 0) card.Players[slot].Credits.text = string.Format("<color=#00FF43FF>{0} {1}</color>", 0, Language.Get("credits", "HOME"));
        card.Players[slot].Message.text = item.Players[slot].Message;
        // The rank number is followed by its ordinal suffix at size 45, using the same helper as
        // UpdateRank.
        card.Players[slot].Rank.text = string.Format("{0}<size=45>{1}</size>", item.Players[slot].Rank.ToString(), ED_Helper.OrdinalOnly(item.Players[slot].Rank));
        card.Players[slot].Card = item.Players[slot];

        // Graph URLs are handled by the player model's own GetFacebookImage; others download into
        // a new texture through the request Tag. LoadThumbnail is called whether or not a URL
        // exists.
        if (item.Players[slot].ProfileURL != null) {
            if (item.Players[slot].ProfileURL.Contains("graph.facebook.com"))
                item.Players[slot].GetFacebookImage();
            else {
                item.Players[slot].ProfileTexture = new Texture2D(128, 128);
                HTTPRequest request = new HTTPRequest(new System.Uri(item.Players[slot].ProfileURL), ED_Helper.ImageDownloaded);
                request.Tag = item.Players[slot].ProfileTexture;
                request.Send();
            }
        }
        card.Players[slot].LoadThumbnail();
    }

    /// <summary>
    /// Rank 0 means unranked and shows "~" with an empty number; any other value shows the number
    /// with its ordinal suffix.
    /// </summary>
    private void UpdateRank(int rank) {
        if (rank != 0) {
            Rank.text = rank.ToString();
            RankOrdinal.text = ED_Helper.OrdinalOnly(rank);
        } else {
            Rank.text = "";
            RankOrdinal.text = "~";
        }
    }

    /// <summary>
    /// Singular wording is used only for exactly 1, so 0 shows the plural. The stored totals are
    /// what ClaimCardItem builds on.
    /// </summary>
    private void UpdateCreditsAndDiamonds(int diamonds, int credits) {
        totalDiamonds = diamonds;
        totalCredits = credits;

        if (diamonds == 1) Diamonds.text = string.Format("{0} " + Language.Get("diamond", "HOME"), diamonds);
        else Diamonds.text = string.Format("{0} " + Language.Get("diamonds", "HOME"), diamonds);

        if (totalCredits == 1) CreditsDescription.text = Language.Get("credit", "HOME"); else CreditsDescription.text = Language.Get("credits", "HOME");
        Credits.text = totalCredits.ToString();
    }
    public void TapMissionTile(ED_MissionTile tile) {
    }

    /// <summary>
    /// The claim is applied locally before the server sees it: totals plus the card's rewards
    /// become the new targets, saved to Player and PlayerPrefs, and the card and its small toggle
    /// are removed at once. Example: 100 credits shown and a 50-credit card give a target of 150.
    /// </summary>
    public void ClaimCardItem(Claim claim, ED_HomeCard homeCard) {
        string jsonString = JsonConvert.SerializeObject(claim);

        // REMOVE CARD
        ED_GreedCityManager.RefreshHomeScreen = true;
        isCountingUp = true;
        counterTimer.TransitionPosition = 0f;

        targetCredits = homeCard.Credits + totalCredits;
        targetDiamonds = homeCard.Diamonds + totalDiamonds;
        ED_GreedCityManager.Player.Credits = targetCredits;
        ED_GreedCityManager.Player.Diamonds = targetDiamonds;

        PlayerPrefs.SetInt("Credits", targetCredits);
        PlayerPrefs.SetInt("Diamonds", targetDiamonds);

        GetComponent<AudioSource>().PlayOneShot(ClaimDiamondSFX);

        // GetLastId is called before the card is destroyed and RefreshAfterRemovingItem after it,
        // the same order used by every card-removal path in this class.
        Carousel.GetLastId();
        DestroyImmediate(homeCard.smallToggle.gameObject);
        DestroyImmediate(homeCard.gameObject);
        Carousel.RefreshAfterRemovingItem();

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Profile/"), HTTPMethods.Put, OnClaimHomeCardRequestFinished);
        ED_Helper.HttpInfoAuthorized(request, 3, jsonString);


    }

    private void OnClaimHomeCardRequestFinished(HTTPRequest originalRequest, HTTPResponse response) {

    }

    public void GoToFriendsScreen() {

        GoToScreen(ScreenName.QuickFriends, true);
    }
    public void GoToBusinssesScreen() {

        GoToScreen(ScreenName.QuickBusinesses, true);

    }
    public void GoToStoreScreen() {

        GoToScreen(ScreenName.Store, true);
    }
    public void GoToLeaderboardViewAllScreen() {

        GoToScreen(ScreenName.Leaderboard, true);
    }
    /// <summary>
    /// The player's own id comes from PlayerPrefs, so a missing id arrives at the profile screen as
    /// −1.
    /// </summary>
    public void GoToPlayerProfileScreen() {

        ED_GreedCityManager.SelectedPlayer.Id = PlayerPrefs.GetInt("UserId", -1);
        ED_GreedCityManager.SelectedPlayer.Alias = Alias.text;

        GoToScreen(ScreenName.PlayerProfile, true);

    }

    public void GoToPlayerScreen(int playerId) {

        ED_GreedCityManager.SelectedPlayer.Id = playerId;
        ED_GreedCityManager.SelectedPlayer.Alias = Alias.text;

        GoToScreen(ScreenName.PlayerProfile, true);

    }

    public void GoToCheckInScreen() {
        GoToScreen(ScreenName.CheckIn, true);
    }

    public void GoToIncomeScreen() {

        GoToScreen(ScreenName.Income, true);

    }

    public void GoToEmpireScreen() {
        GoToScreen(ScreenName.Empire, true);

    }

    public void GoToLeaderboardsScreen() {

        GoToScreen(ScreenName.LeaderboardsMain, true);
    }
    public void GoToSearchScreen() {

        GoToScreen(ScreenName.Search, true);

    }

    public void GoToNotificationsScreen() {

        GoToScreen(ScreenName.Notifications, true);
    }

    public void GoToTournamentRank() {
        GoToScreen(ScreenName.Leaderboard, true);
    }

    /// <summary>
    /// Each key is overwritten when present and added otherwise, so picking cards again does not
    /// fail on duplicate keys in Params.
    /// </summary>
    public void CardPicked(int claimId, int typeId) {

        ED_GreedCityManager.RefreshHomeScreen = true;
        if (ScreenData.Params.ContainsKey("CardClaimId")) ScreenData.Params["CardClaimId"] = claimId.ToString(); else ScreenData.Params.Add("CardClaimId", claimId.ToString());

        if (ScreenData.Params.ContainsKey("CardTypeId")) ScreenData.Params["CardTypeId"] = typeId.ToString(); else ScreenData.Params.Add("CardTypeId", typeId.ToString());

        GoToScreen(ScreenName.ViewCard, true);

    }

    /// <summary>
    /// The tile is removed before the PUT is sent; OnMissionClaimedComplete then requests the home
    /// data again so the reward shows up in the totals.
    /// </summary>
    internal void ClaimMissionItem(int id, ED_MissionCompleteTile card) {
        ED_GreedCityManager.RefreshHomeScreen = true;

        Carousel.GetLastId();
        DestroyImmediate(card.smallToggle.gameObject);
        DestroyImmediate(card.gameObject);
        Carousel.RefreshAfterRemovingItem();

        MissionReward mr = new MissionReward();
        mr.MissionRewardId = id;

        string jsonString = JsonConvert.SerializeObject(mr);

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Mission/"), HTTPMethods.Put, OnMissionClaimedComplete);
        ED_Helper.HttpInfoAuthorized(request, 2, jsonString);

    }

    /// <summary>
    /// Same removal and refresh flow as ClaimMissionItem, sent to the DailyReward endpoint with the
    /// same MissionReward body.
    /// </summary>
    internal void ClaimDailyRewardItem(int id, ED_MissionCompleteTile card)
    {
        ED_GreedCityManager.RefreshHomeScreen = true;

        Carousel.GetLastId();
        DestroyImmediate(card.smallToggle.gameObject);
        DestroyImmediate(card.gameObject);
        Carousel.RefreshAfterRemovingItem();

        MissionReward mr = new MissionReward();
        mr.MissionRewardId = id;

        string jsonString = JsonConvert.SerializeObject(mr);

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/DailyReward/"), HTTPMethods.Put, OnMissionClaimedComplete);
        ED_Helper.HttpInfoAuthorized(request, jsonString);
    }

    /// <summary>
    /// The home data is requested again whatever the outcome, including a null response.
    /// </summary>
    private void OnMissionClaimedComplete(HTTPRequest originalRequest, HTTPResponse response) {

        GetHomeScreenDetails();

    }

    /// <summary>
    /// The old tournament card is removed at once and the new context is sent. Id is narrowed to a
    /// byte, so only 0–255 pass unchanged (258 would become 2).
    /// </summary>
    public void SwitchTournamentLeaderboard(int Id, ED_HomeTournamentCard card) {
        MainMenuBar.StartLoading();
        ED_GreedCityManager.RefreshHomeScreen = true;

        Carousel.GetLastId();
        DestroyImmediate(card.smallToggle.gameObject);
        DestroyImmediate(card.gameObject);
        Carousel.RefreshAfterRemovingItem();

        TournamentContextType contextType = new TournamentContextType();
        contextType.TournmanetContextTypeId = (byte)Id;

        string jsonString = JsonConvert.SerializeObject(contextType);

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/TournamentContext/"), HTTPMethods.Put, OnSwitchComplete);

        ED_Helper.HttpInfoAuthorized(request, jsonString);
    }



    /// <summary>
    /// A new MainHome request rebuilds the carousel with the chosen leaderboard, whatever the
    /// switch response was.
    /// </summary>
    private void OnSwitchComplete(HTTPRequest originalRequest, HTTPResponse response) {

        GetHomeScreenDetails();

    }



    /// <summary>
    /// Sets RefreshHomeScreen as well as fetching, so a later InitializeScreen also refetches
    /// instead of using the cache.
    /// </summary>
    private void OnVideoRewardProcessed(HTTPRequest originalRequest, HTTPResponse response) {

        ED_GreedCityManager.RefreshHomeScreen = true;
        GetHomeScreenDetails();

    }

    public void GoToRulesScreen() {
        GoToScreen(ScreenName.GameRules, true);
    }
}
