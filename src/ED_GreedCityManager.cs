/*
 * Keeps the app's global state in static fields and drives scene navigation through a back stack
 * of ScreenStack snapshots. Awake keeps the first component instance, makes it survive scene loads
 * and copies inspector values into the statics, while later copies destroy themselves. Screens
 * call GoToScreen with a snapshot of themselves, which is pushed before the new scene loads.
 * GoToPreviousScreen and ReturnToBookmarkedScreen take snapshots back off the stack and restore
 * ScreenData, Settings, Params and the selected player and business from them. Update turns a
 * mouse or touch release into swipe flags each frame, and a fixed 50-slot ring caches textures by
 * path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Values are distinct bits so Update can OR a horizontal and a vertical flag together, e.g. Left |
/// Up is 5.
/// </summary>
public enum SwipeDirection
{
    None = 0,
    Left = 1,
    Right = 2,
    Up = 4,
    Down = 8
}

/// <summary>
/// One slot of the texture cache: a texture keyed by the path string it was stored under.
/// </summary>
public class ED_CachedImages
{
    public Texture2D Texture;
    public string Path;
}

public class SelectedBusiness
{
    public int Id;
    public string Name;
}

/// <summary>
/// Snapshot of a screen kept on the back stack: the scene to reload plus the data, settings, params
/// and selections to restore when returning to it.
/// </summary>
public class ScreenStack
{
    public ScreenName Screen;
    public string Data;
    public Dictionary<string, string> Settings;
    public SelectedPlayer SelectedPlayer;
    public SelectedBusiness SelectedBusiness;
    public Dictionary<string, string> Params = new Dictionary<string, string>();

    /// <summary>
    /// Starts both selections as empty objects; the restore methods skip any selection whose Id is
    /// 0, so an empty snapshot keeps the current selection.
    /// </summary>
    public ScreenStack()
    {
        SelectedPlayer = new SelectedPlayer();
        SelectedBusiness = new SelectedBusiness();
    }
}

public class ED_GreedCityManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake or OnEnable on the first instance and cleared only by that same instance's
    /// OnDestroy.
    /// </summary>
    private static ED_GreedCityManager s_instance;

    [Header("CUSTOM SETTINGS")]
    public Texture2D defaultPlayerImage;

    /// <summary>
    /// Inspector values below are copied into the matching statics by AssignProperties;
    /// languageCode and uniqueDeviceId are first overwritten there from the runtime language and
    /// device id.
    /// </summary>
    [Header("DEBUG PROPERTIES")]

    [HideInInspector]
    public string uniqueDeviceId = "iOS DeviceId";
    public string languageCode = "en-en";
    [HideInInspector]
    public string windowsPhoneLiveID = "iOS LiveId";
    public bool MetricEnabled = false;

    public static int VersionNum = 68;
    public static string UniqueDeviceId = "iOS DeviceId";
    public static string LanguageCode = "en-en";
    public static string WPLiveId = "iOS LiveId";
    public static bool isMetricEnabled = false;
    public static bool isSFXEnabled = false;
    public static bool isFullscreenEnabled = true;
    public static bool RefreshHomeScreen = false;
    public static bool RefreshEmpireScreen = false;
    public static bool RefreshProfileScreen = false;

    public static int CheckinBusinessId = 0;
    /// <summary>
    /// Ring of 50 cached textures; LastCachedId is the next slot to write and wraps to 0 after 49,
    /// so the 51st add overwrites the first.
    /// </summary>
    public static ED_CachedImages[] CachedTextures = new ED_CachedImages[50];
    public static int LastCachedId = 0;

    private Vector3 touchPosition;
    /// <summary>
    /// Minimum travel in pixels before a release counts as a swipe: 40 horizontally, 100
    /// vertically.
    /// </summary>
    private float swipeResistanceX = 40f;
    private float swipeResistanceY = 100f;
    public static LocalPlayer Player;
    public static SelectedPlayer SelectedPlayer = new SelectedPlayer();
    public static SelectedBusiness SelectedBusiness;
    public static LocalNotification NotificationCheckin = new LocalNotification();
    public static LocalNotification NotificationUpgrade = new LocalNotification();
    public static Texture2D DefaultPlayerImage { get; set; }
    public SwipeDirection Direction;
    public static int SelectedCardId;
    public static float Latitude, Longitude;
    public static string ScreenData; //used to store json when going to next screen
    /// <summary>
    /// Params and Settings are swapped for a snapshot's dictionaries during navigation, and
    /// Settings is replaced by a fresh dictionary on every GoToScreen.
    /// </summary>
    public static Dictionary<string, string> Params = new Dictionary<string, string>();
    public static Dictionary<string, string> Settings;
    /// <summary>
    /// Back stack with the top at the last index; it is created in AssignProperties and
    /// ResetScreenBackStack, so the methods that index it need Awake to have run.
    /// </summary>
    public static List<ScreenStack> ScreenStack;
    /// <summary>
    /// When set, ReturnToBookmarkedScreen jumps back to this exact entry, matched by reference in
    /// ScreenStack.
    /// </summary>
    public static ScreenStack BookmarkScreen;
    /// <summary>
    /// Invoked at the start of each GoToScreen overload, before any state is swapped, so listeners
    /// still see the outgoing screen's ScreenData and Settings.
    /// </summary>
    public static UnityEvent LevelUnload = new UnityEvent();
    public static Vector2 AddBusinessLocation = new Vector2();
    /// <summary>
    /// LoadScreen sets CurrentScreen; PreviousScreen is only set by GoToPreviousScreen and the
    /// snapshot overload of GoToScreen.
    /// </summary>
    public static ScreenName CurrentScreen = ScreenName.Home, PreviousScreen = ScreenName.Home;

    private void Update()
    {
        // Reset every frame, so a swipe is visible only during the frame in which the button is
        // released.
        Direction = SwipeDirection.None;

        if (Input.GetMouseButtonDown(0))
            touchPosition = Input.mousePosition;
        if (Input.GetMouseButtonUp(0))
        {
            // Delta is start minus end, so a finger moving right gives negative x and is flagged
            // Right, and moving up gives Up only when y increases.
            Vector2 deltaSwipe = touchPosition - Input.mousePosition;

            // Example: releasing 50 px right and 120 px up of the press gives delta (-50, -120),
            // which sets Right | Up = 6; a 30 px horizontal move sets nothing.
            if (Mathf.Abs(deltaSwipe.x) > swipeResistanceX)
                Direction |= (deltaSwipe.x < 0) ? SwipeDirection.Right : SwipeDirection.Left;
            if (Mathf.Abs(deltaSwipe.y) > swipeResistanceY)
                Direction |= (deltaSwipe.y < 0) ? SwipeDirection.Up : SwipeDirection.Down;
        }
    }

    /// <summary>
    /// Exact comparison: a diagonal swipe that set two flags matches neither single direction.
    /// </summary>
    public bool IsSwiping(SwipeDirection dir)
    {
        return Direction == dir;
    }

    /// <summary>
    /// Writes to the slot at LastCachedId without checking for an entry with the same path, then
    /// advances and wraps the index.
    /// </summary>
    public static void AddCacheImage(string path, Texture2D texture)
    {
        CachedTextures[LastCachedId] = new ED_CachedImages();
        CachedTextures[LastCachedId].Path = path;
        CachedTextures[LastCachedId].Texture = texture;
        LastCachedId++;
        if (LastCachedId >= CachedTextures.Length) LastCachedId = 0;
    }

    /// <summary>
    /// Replaces the array but leaves LastCachedId unchanged, so writing resumes at the same slot.
    /// </summary>
    public static void ClearCache()
    {
        CachedTextures = new ED_CachedImages[50];
    }

    /// <summary>
    /// Scans all 50 slots and returns an Instantiate copy of the first matching entry that has a
    /// texture, so callers can change or destroy it without touching the cached one; returns null
    /// when nothing matches.
    /// </summary>
    public static Texture2D GetCachedImage(string path)
    {
        for (int i = 0; i < CachedTextures.Length; i++)
        {
            if (CachedTextures[i] != null && CachedTextures[i].Path == path)
            {                
                if (CachedTextures[i].Texture != null)
                    return Instantiate(CachedTextures[i].Texture);
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the registered instance, or creates a GameObject with this component; AddComponent
    /// runs Awake, which registers it.
    /// </summary>
    public static ED_GreedCityManager Instance
    {
        get
        {
            return s_instance ?? new GameObject("GreedCityManager").AddComponent<ED_GreedCityManager>();
        }
    }

    /// <summary>
    /// Drops the top entry without loading anything; the stack must be non-empty, since otherwise
    /// the index is -1 and the call throws.
    /// </summary>
    public static void RemovePreviousScreen()
    {
        Debug.Log("REMOVE SCREEN: " + ScreenStack[ScreenStack.Count - 1].Screen.ToString());
        ScreenStack.RemoveAt(ScreenStack.Count - 1);
    }

    /// <summary>
    /// Inserts or replaces a setting for the current screen; the values last until the next
    /// GoToScreen, and the snapshot overload stores them in the outgoing snapshot.
    /// </summary>
    public static void AddScreenSetting(string setting, string value)
    {
        if (Settings == null) Settings = new Dictionary<string, string>();

        if (Settings.ContainsKey(setting))
            Settings[setting] = value;
        else
            Settings.Add(setting, value);
    }

    /// <summary>
    /// Returns null for a missing key, because TryGetValue leaves the out string at its default.
    /// </summary>
    public static string GetScreenSettings(string setting)
    {
        if (Settings == null) Settings = new Dictionary<string, string>();
        string result;
        Settings.TryGetValue(setting, out result);

        return result;
    }

    public static void ReturnToBookmarkedScreen()
    {
        // Without a bookmark this falls back to Home and leaves the stack untouched.
        if (BookmarkScreen == null)
        {
            
            LoadScreen(ScreenName.Home);
            return;
        }

        var screenStack = BookmarkScreen;
        ScreenData = screenStack.Data;
        Settings = screenStack.Settings;
        Params = screenStack.Params;
        if (screenStack.SelectedBusiness != null)
        {
            if (screenStack.SelectedBusiness.Id != 0)
                SelectedBusiness = screenStack.SelectedBusiness;
        }

        if (screenStack.SelectedPlayer != null)
        {
            if (screenStack.SelectedPlayer.Id != 0)
                SelectedPlayer = screenStack.SelectedPlayer;
        }

        // Finds the bookmark's index by reference. Example: with stack [A, B, C] and bookmark B,
        // counter is 1, so B and C are removed before B loads; if the bookmark is not in the
        // stack, counter equals Count and nothing is removed.
        int counter = 0;
        for (int i = 0; i < ScreenStack.Count; i++)
        {
            if (ScreenStack[i] == BookmarkScreen)
            {
                break;
            }
            counter++;
        }

        ScreenStack.RemoveRange(counter, ScreenStack.Count - counter);
        LoadScreen(screenStack.Screen);
    }

    /// <summary>
    /// Removes the top snapshot, restores the statics it holds and reloads its scene; an empty
    /// stack goes to Home instead.
    /// </summary>
    public static void GoToPreviousScreen()
    {
        if (ScreenStack.Count == 0)
        {
            LoadScreen(ScreenName.Home);
            return;
        }

        var screenStack = ScreenStack[ScreenStack.Count - 1];
        ScreenData = screenStack.Data;
        Settings = screenStack.Settings;
        Params = screenStack.Params;

        if (screenStack.SelectedPlayer != null)
        {
            if (screenStack.SelectedPlayer.Id != 0)
                SelectedPlayer = screenStack.SelectedPlayer;
        }

        if (screenStack.SelectedBusiness != null)
        {
            if (screenStack.SelectedBusiness.Id != 0)
                SelectedBusiness = screenStack.SelectedBusiness;
        }

        // Recorded before LoadScreen changes CurrentScreen.
        PreviousScreen = CurrentScreen;

        ScreenStack.RemoveAt(ScreenStack.Count - 1);
        LoadScreen(screenStack.Screen);
    }

    public static void ResetScreenBackStack()
    {
        ScreenStack = new List<ScreenStack>();
        CurrentScreen = ScreenName.Home;
    }

    /// <summary>
    /// Navigates without pushing a snapshot and gives the new screen empty ScreenData and Settings;
    /// PreviousScreen is left as it was.
    /// </summary>
    public static void GoToScreen(ScreenName screen)
    {
        LevelUnload.Invoke();
        ScreenData = null;
        Settings = new Dictionary<string, string>();

        LoadScreen(screen);

        CurrentScreen = screen;
    }

    /// <summary>
    /// Saves the outgoing screen's state into screenData and pushes it when keepStack is true; when
    /// keepStack is false the snapshot is still filled but not stored.
    /// </summary>
    public static void GoToScreen(ScreenName screen, ScreenStack screenData, bool keepStack = true)
    {
        LevelUnload.Invoke();
        // Params becomes the snapshot's own dictionary, so the next screen reads and writes the
        // same object that sits in the stack entry.
        if (screenData != null) Params = screenData.Params;
        PreviousScreen = CurrentScreen;

        // A null screenData saves and pushes nothing.
        if (screenData != null)
        {
            // Data set by the caller takes precedence over the current ScreenData, and Settings
            // must be captured here before it is replaced below.
            if (string.IsNullOrEmpty(screenData.Data)) screenData.Data = ScreenData; 
            screenData.Settings = Settings;
        }

        ScreenData = null;
        Settings = new Dictionary<string, string>();

        if (keepStack && screenData != null)
        {
            ScreenStack.Add(screenData);
            Debug.Log("ADD SCREEN: " + screenData.Screen.ToString());
        }

        LoadScreen(screen);
        CurrentScreen = screen;
    }

    /// <summary>
    /// Maps each ScreenName to its scene name and loads it; a value without a case loads nothing
    /// but still becomes CurrentScreen.
    /// </summary>
    private static void LoadScreen(ScreenName screen)
    {
        switch (screen)
        {
            case ScreenName.WelcomeScreen: SceneManager.LoadScene("WelcomeScreen"); break;
            case ScreenName.CreateAlias: SceneManager.LoadScene("CreateAlias"); break;
            case ScreenName.LoginMain: SceneManager.LoadScene("LoginMain"); break;
            case ScreenName.LoginForgotPassword: SceneManager.LoadScene("ForgotPassword"); break;
            case ScreenName.Home: SceneManager.LoadScene("HomePage"); break;
            case ScreenName.CheckIn: SceneManager.LoadScene("NearbyBusinesses"); break;
            case ScreenName.Income: SceneManager.LoadScene("Income"); break;
            case ScreenName.Empire: SceneManager.LoadScene("myEmpire"); break;
            case ScreenName.EmpireSortBy: SceneManager.LoadScene("myEmpireSort"); break;
            case ScreenName.LeaderboardsMain: SceneManager.LoadScene("LeaderboardsMainScreen"); break;
            case ScreenName.Leaderboard: SceneManager.LoadScene("TournamentLeaderboard"); break;
            case ScreenName.LeaderboardTopCountries: SceneManager.LoadScene("TopCountriesLeaderboard"); break;
            case ScreenName.CheckinResults: SceneManager.LoadScene("CheckInResults"); break;
            case ScreenName.BusinessMain: SceneManager.LoadScene("BusinessMain"); break;
            case ScreenName.PlayerProfile: SceneManager.LoadScene("PlayerProfile"); break;
            case ScreenName.PlayerProfileBusinesses: SceneManager.LoadScene("Businesses"); break;
            case ScreenName.PlayerProfileVIP: SceneManager.LoadScene("VIP"); break;
            case ScreenName.Search: SceneManager.LoadScene("Search"); break;
            case ScreenName.Notifications: SceneManager.LoadScene("Notifications"); break;
            case ScreenName.TournamentSelection: SceneManager.LoadScene("TournamentSelection"); break;
            case ScreenName.QuickFriends: SceneManager.LoadScene("Social"); break;
            case ScreenName.QuickBusinesses: SceneManager.LoadScene("HomeBusinesses"); break;
            case ScreenName.Store: SceneManager.LoadScene("Store"); break;
            case ScreenName.LoginFacebook: SceneManager.LoadScene("FacebookLogin"); break;
            case ScreenName.BusinessLeaderboard: SceneManager.LoadScene("BusinessLeaderboard"); break;
            case ScreenName.BusinessPurchase: SceneManager.LoadScene("BusinessPurchase"); break;
            case ScreenName.BusinessStock: SceneManager.LoadScene("BusinessStock"); break;
            case ScreenName.BusinessUpgrade: SceneManager.LoadScene("BusinessUpgrade"); break;
            case ScreenName.BusinessCustomers: SceneManager.LoadScene("Customers"); break;
            case ScreenName.ViewCard: SceneManager.LoadScene("ViewCard"); break;
            case ScreenName.WhatsNew: SceneManager.LoadScene("WhatsNew"); break;
            case ScreenName.About: SceneManager.LoadScene("About"); break;
            case ScreenName.SaveGame: SceneManager.LoadScene("SaveGame"); break;
            case ScreenName.Chat: SceneManager.LoadScene("ChatScreen"); break;
            case ScreenName.WorldMap: SceneManager.LoadScene("WorldMap"); break;
            case ScreenName.GameRules: SceneManager.LoadScene("Rules"); break;
            case ScreenName.ProfilePicture: SceneManager.LoadScene("ProfilePicture"); break;
            case ScreenName.AddBusiness: SceneManager.LoadScene("AddABusiness"); break;
            case ScreenName.AddABusinessMap: SceneManager.LoadScene("AddABusinessMap"); break;
            case ScreenName.EditPlayerProfile: SceneManager.LoadScene("EditPlayer"); break;
            case ScreenName.Settings: SceneManager.LoadScene("Settings"); break;
            case ScreenName.DebugScene: SceneManager.LoadScene("DebugScene"); break;
            case ScreenName.PurchaseFraud: SceneManager.LoadScene("PurchaseFraud"); break;
            case ScreenName.ListTest: SceneManager.LoadScene("MyList"); break;
            case ScreenName.Achievement: SceneManager.LoadScene("Achievement"); break;
            case ScreenName.ReportBusiness: SceneManager.LoadScene("ReportBusiness"); break;
            case ScreenName.LeaderboardRecentBusinessesAdded: SceneManager.LoadScene("LeaderboardsRecentlyAdded"); break;
            case ScreenName.PlayerProfilePlayers: SceneManager.LoadScene("FollowingFollowersFriends"); break;
        }

        CurrentScreen = screen;
    }

    /// <summary>
    /// Keeps only the first instance: a later one destroys its own GameObject, so AssignProperties
    /// runs only for the kept, persistent object.
    /// </summary>
    private void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            s_instance = this;
            DontDestroyOnLoad(gameObject);

            AssignProperties();
        }
    }

    /// <summary>
    /// Applies the same colour value to the system navigation bar and the status bar.
    /// </summary>
    private void Start()
    {
        var systemNavigationBarColor = 0xff000000;
        ApplicationChrome.navigationBarColor = systemNavigationBarColor;
        ApplicationChrome.statusBarColor = systemNavigationBarColor;
    }   

    /// <summary>
    /// Copies inspector and device values into the statics and resets the player, selections, back
    /// stack, Params and Settings; defaultPlayerImage must be assigned, because its size is read
    /// for the thumbnail.
    /// </summary>
    private void AssignProperties()
    {
        languageCode = Language.CurrentLanguage().ToString();
        LanguageCode = languageCode;
        uniqueDeviceId = SystemInfo.deviceUniqueIdentifier;
        UniqueDeviceId = uniqueDeviceId;
        WPLiveId = windowsPhoneLiveID;
        isMetricEnabled = MetricEnabled;
        DefaultPlayerImage = defaultPlayerImage;
        Player = new LocalPlayer();
        SelectedPlayer = new SelectedPlayer();
        SelectedBusiness = new SelectedBusiness();
        ScreenStack = new List<ScreenStack>();
        Params = new Dictionary<string, string>();
        Settings = new Dictionary<string, string>();

        // The sprite covers the whole default image, with a centred pivot at 100 pixels per unit.
        Player.Thumbnail = Sprite.Create(defaultPlayerImage, new Rect(0.0f, 0.0f, defaultPlayerImage.width, defaultPlayerImage.height), new Vector2(0.5f, 0.5f), 100);

        // A missing preference counts as 1, so sound starts on; a listener volume of 0 or 1 mutes
        // or unmutes all audio.
        if (PlayerPrefs.GetInt("isSFXEnabled", 1) == 1)
        {
            isSFXEnabled = true;
            AudioListener.volume = 1;
        } else
        {
            isSFXEnabled = false;
            AudioListener.volume = 0;
        }
    }

    /// <summary>
    /// Registers this object when no instance exists yet, without the persistence and property
    /// setup that Awake does.
    /// </summary>
    private void OnEnable()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    /// <summary>
    /// Only the registered instance clears the reference, so a destroyed duplicate leaves it in
    /// place.
    /// </summary>
    private void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;
    }
}
