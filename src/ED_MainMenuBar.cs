/*
 * Runs the top menu bar: it shows the player's alias, credits and diamonds, toggles the slide-out
 * menu, drives the loading animation that other screens also use, and changes screens. Awake
 * caches child components by path, fills the profile and subscribes the balance refresh to
 * OnMenuOpen, so opening the menu fetches the balance from the server and redraws it. Every screen
 * change goes through GoToScreen, which fades the canvas out before asking ED_GreedCityManager to
 * switch. Other buttons open external pages or the invite flow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using Facebook.Unity;
using BestHTTP;
using Newtonsoft.Json;
using System;

public class ED_MainMenuBar : MonoBehaviour
{
    public CanvasGroup Canvas;
    private ED_Transition transition;

    public GameObject Menu;
    // Profile
    private Image ProfilePic;
    private Text Alias;
    private Text NumCredits;
    private Text CreditsText;
    private Text Diamonds;


    private ED_LoadingAnim loadingAnim;

    //Email
    public TextAsset EmailMessageP1;
    public TextAsset EmailMessageP2;

    [HideInInspector]
    public RectTransform SelectedRect;

    /// <summary>
    /// Chosen in the inspector; Start switches on it.
    /// </summary>
    public SelectedMenu Selected;
    /// <summary>
    /// The lookups must come before UpdateMenuDetails, which writes into them. The menu starts
    /// hidden, so the first OpenMenu raises OnMenuOpen.
    /// </summary>
    public void Awake()
    {
        transition = Canvas.GetComponent<ED_Transition>();
        SelectedRect = transform.Find("Selected Button").GetComponent<RectTransform>();

        Menu.SetActive(false);
        loadingAnim = transform.Find("Loading").GetComponent<ED_LoadingAnim>();

        //Profile
        ProfilePic = transform.Find("Menu/PlayerProfile/ProfilePic/Profile/Image").GetComponent<Image>();
        Alias = transform.Find("Menu/PlayerProfile/Alias").GetComponent<Text>();
        NumCredits = transform.Find("Menu/PlayerProfile/Credits/Number").GetComponent<Text>();
        CreditsText = transform.Find("Menu/PlayerProfile/Credits/Credits").GetComponent<Text>();
        Diamonds = transform.Find("Menu/PlayerProfile/Diamonds/Diamonds").GetComponent<Text>();

        UpdateMenuDetails();

        // OpenMenu invokes OnMenuOpen with no null check; this subscription keeps it non-null once
        // Awake has run.
        OnMenuOpen += ED_MainMenuBar_OnMenuOpen;
    }

    public delegate void MenuOpened();
    public event MenuOpened OnMenuOpen;
    /// <summary>
    /// Shows the loading animation and asks the server for the current balance; success and failure
    /// both hide it again.
    /// </summary>
    private void ED_MainMenuBar_OnMenuOpen()
    {
        StartLoading();
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/RefreshBalance/"), HTTPMethods.Get, (req, response) =>
        {
            // A failed request keeps the balance shown.
            if (response == null || !response.IsSuccess)
            {
                EndLoading();
                return;
            }
            ED_PlayerBalance balance = JsonConvert.DeserializeObject<ED_PlayerBalance>(response.DataAsText);
            // Player is updated first because RefreshBalance reads the values from it.
            ED_GreedCityManager.Player.Credits = balance.Credits;
            ED_GreedCityManager.Player.Diamonds = balance.Diamonds;
            RefreshBalance();
            EndLoading();
        });
        ED_Helper.HttpInfoAuthorized(request);
    }

    /// <summary>
    /// Does nothing while no player is loaded; a null thumbnail keeps the sprite already on the
    /// image.
    /// </summary>
    public void UpdateMenuDetails()
    {
        if (ED_GreedCityManager.Player != null)
        {
            Alias.text = ED_GreedCityManager.Player.Alias;
            RefreshBalance();
            if(ED_GreedCityManager.Player.Thumbnail != null)
                ProfilePic.sprite = ED_GreedCityManager.Player.Thumbnail;
        }
    }

    /// <summary>
    /// Needs a non-null Player. Exactly 1 takes the singular key and anything else the plural, so 0
    /// credits reads as plural. Diamonds render as count then word, for example 5 followed by the
    /// diamonds string.
    /// </summary>
    private void RefreshBalance()
    {
        NumCredits.text = ED_GreedCityManager.Player.Credits.ToString();
        CreditsText.text =
            ED_GreedCityManager.Player.Credits == 1
            ? Language.Get("credit", "HOME")
            : Language.Get("credits", "HOME");

        Diamonds.text = string.Format("{0} {1}",ED_GreedCityManager.Player.Diamonds, ED_GreedCityManager.Player.Diamonds == 1
            ? Language.Get("diamond", "HOME")
            : Language.Get("diamonds", "HOME"));
    }

    private void Start()
    {
        Translations();
        switch (Selected)
        {
            case SelectedMenu.Home:
                SelectedRect.localPosition = new Vector3(SelectedRect.localPosition.x, SelectedRect.localPosition.y, SelectedRect.localPosition.z);
                break;
            case SelectedMenu.Social:
                break;
            case SelectedMenu.Market:
                break;
            case SelectedMenu.Store:
                break;
        }
    }

    #region Translations
    [Header("TRANSLATIONS")]
    public Text HOME, SOCIAL, MARKET, SHOP, MENU;
    public Text Search;
    public Text GameRules;
    public Text WhatsNew;
    public Text SuggestFeatures;
    public Text FollowOnFacebook, InviteFacebookFriends, RedditGroup, DiscordGroup;
    public Text About;
    public Text Settings;

    /// <summary>
    /// Every label reads its key from the HOME section; the Reddit label's key is Reddit, not its
    /// field name.
    /// </summary>
    public void Translations()
    {
        HOME.text = Language.Get("HOME", "HOME");
        SOCIAL.text = Language.Get("SOCIAL", "HOME");
        MARKET.text = Language.Get("MARKET", "HOME");
        SHOP.text = Language.Get("SHOP", "HOME");
        MENU.text = Language.Get("MENU", "HOME");
        Search.text = Language.Get("Search", "HOME");
        GameRules.text = Language.Get("GameRules", "HOME");
        WhatsNew.text = Language.Get("WhatsNew", "HOME");
        SuggestFeatures.text = Language.Get("SuggestFeatures", "HOME");
        FollowOnFacebook.text = Language.Get("FollowOnFacebook", "HOME");
        InviteFacebookFriends.text = Language.Get("InviteFacebookFriends", "HOME");
        RedditGroup.text = Language.Get("Reddit", "HOME");
        About.text = Language.Get("About", "HOME");
        Settings.text = Language.Get("Settings", "HOME");
    }
    #endregion

    /// <summary>
    /// A single flag, not a counter: one EndLoading hides the animation however many StartLoading
    /// calls came before.
    /// </summary>
    public void StartLoading()
    {
        loadingAnim.isLoadingShowing = true;
    }
    public void EndLoading()
    {
        loadingAnim.isLoadingShowing = false;
    }

    public void GoToScreen(ScreenName screen)
    {
        StartCoroutine(WaitToGoToScreen(screen));
    }

    /// <summary>
    /// Starts the fade-out and stops the canvas taking input, so no second tap starts another
    /// change during the fade. It then waits FadeTimer seconds and switches screens.
    /// </summary>
    IEnumerator WaitToGoToScreen(ScreenName screen)
    {
        transition.FadeIn = false;
        Canvas.blocksRaycasts = false;
        yield return new WaitForSeconds(transition.FadeTimer);
        ED_GreedCityManager.GoToScreen(screen);
    }

    public void GoToHome()
    {
        GoToScreen(ScreenName.Home);
    }
    public void GoToSocial()
    {
        GoToScreen(ScreenName.QuickFriends);
    }
    public void GoToMarket()
    {
        GoToScreen(ScreenName.QuickBusinesses);
    }
    public void GoToStore()
    {
        GoToScreen(ScreenName.Store);
    }
    private bool isLoadingShowing = false;
    /// <summary>
    /// OnMenuOpen is raised only when the menu is about to open, before it is shown; closing raises
    /// nothing.
    /// </summary>
    public void OpenMenu()
    {
        if (!Menu.activeSelf)
            OnMenuOpen();


        Menu.SetActive(!Menu.activeSelf);
    }

    public void GoToSearch()
    {
        GoToScreen(ScreenName.Search);
    }
    public void GoToRules()
    {
        GoToScreen(ScreenName.GameRules);
    }
    /// <summary>
    /// Marks the home screen for refresh and selects the local player: the id comes from
    /// PlayerPrefs key UserId, or -1 when unset, and the alias from the shown text.
    /// </summary>
    public void GoToProfile()
    {
        ED_GreedCityManager.RefreshHomeScreen = true;
        ED_GreedCityManager.SelectedPlayer.Id = PlayerPrefs.GetInt("UserId", -1);
        ED_GreedCityManager.SelectedPlayer.Alias = Alias.text;
        GoToScreen(ScreenName.PlayerProfile);
    }
    public void GoToWhatsNew()
    {
        GoToScreen(ScreenName.WhatsNew);
    }
    /// <summary>
    /// Three fixed player ids get the debug screen; every other player gets the external feedback
    /// page.
    /// </summary>
    public void GoToSuggestFeatures()
    {
        if (ED_GreedCityManager.Player.Id == 3 || ED_GreedCityManager.Player.Id == 4 || ED_GreedCityManager.Player.Id == 342569)
            GoToScreen(ScreenName.DebugScene);
        else
            Application.OpenURL("https://feedback.example/forums/general/filters/top");
    }
    public void GoToFacebook()
    {
        Application.OpenURL("https://www.facebook.com/GreedCityGame/");
    }
    public void GoToShareWithFriends()
    {
        ED_FacebookManager.Instance.Invite();
    }
    public void GoToSubreddit()
    {
        Application.OpenURL("https://www.reddit.com/r/greedcity/");
    }
    public void GoToDiscord()
    {
        Application.OpenURL("https://discord.gg/INVITE_CODE");
    }

    protected void HandleResult(IResult result)
    {
    }

    public void GoToPrivacyPolicy()
    {
        Application.OpenURL("http://blog.example/p/privacy-policy.html");
    }

    public void GoToAbout()
    {
        GoToScreen(ScreenName.About);
    }

    public void GoToSettings()
    {
        GoToScreen(ScreenName.Settings);
    }

    /// <summary>
    /// Values for Selected, which Start switches on.
    /// </summary>
    public enum SelectedMenu
    {
        Home,
        Social,
        Market,
        Store
    }
}
