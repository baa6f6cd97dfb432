/*
 * Shows one achievement. Start reads the achievement id and an optional record id from the
 * manager's Params, then GetAchievement sends a GET whose reply OnRequestFinished uses to fill the
 * texts, colour tint and sprite. OnRequestFinished sets isEnabled last. Update keeps the screen
 * hidden until then, and afterwards plays the reveal animation. When the previous screen was Home
 * and the GET succeeds, the screen also sends a PUT marking the achievement viewed, logs unlock
 * analytics and shows the share panel. ShareOnTwitter and ShareOnFacebook open browser URLs built
 * from the achievement name and id.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using System;
using Newtonsoft.Json;
using Firebase.Analytics;
using Facebook.Unity;

public class ED_AchievementScreen : ED_Screen
{
    public Image Background;
    public Image Achievement;
    public CanvasGroup Vignette;
    /// <summary>
    /// Target colour of Background. It is built from the response's 0–255 RGB values: alpha 1 when
    /// the achievement is unlocked and 0 when it is locked. Update lerps toward it from
    /// black-transparent.
    /// </summary>
    public Color ColorTint = new Color();
    public ED_Share Share;

	/// <summary>
	/// animTimer drives scale, alpha, vignette and background over AnimTime seconds. textAnimTimer
	/// drives the text over twice that time.
	/// </summary>
	private FadeTimer animTimer = new FadeTimer();
	private FadeTimer textAnimTimer = new FadeTimer();

    
    private const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
    private const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";
    private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
    private const string TWEET_LANGUAGE = "en";
    
	public CanvasGroup Canvas;
	public AnimationCurve AnimCurve;
	public float AnimTime = 1f;
    public RectTransform RectTransform;
	public CanvasGroup TextCanvas;
	public AnimationCurve TextCurve;
	/// <summary>
	/// Becomes true only after a response has been parsed without error. Until then Update holds
	/// every element hidden.
	/// </summary>
	public bool isEnabled = false;
	/// <summary>
	/// Resting local y of the text block, captured in Start. The text slides up from -700 to this
	/// value.
	/// </summary>
	private float posY;
    public AudioClip AchievementSFX;
    public Material GrayEffect;
	/// <summary>
	/// Taken from the required "AchievementId" Param and used in the GET, PUT and share URLs.
	/// </summary>
	public int AchievementId = -1;
    /// <summary>
    /// Stays -1 unless Params carries "Id". It is sent only in the PUT body.
    /// </summary>
    public int Id = -1;
    /// <summary>
    /// True only when the previous screen was Home. It enables the unlock sound, the PUT, the
    /// unlock analytics and the share panel.
    /// </summary>
    private bool isMainAchievement = false;
    private bool isUnlocked = false;
    private string achievementName;

    [Header("SOCIAL SHARE")]
    public CanvasGroup SocialCanvas;

    [Header("TEXT")]
    public Text Header;
    public Text Description;
    public Text DateUnlocked;
    public RectTransform YourDetails;
    public Image YourDateColour;
    public Text YourDateUnlocked;

    [Header("ACHIEVEMENTS")]
    public SpriteList Achievements;

    public ED_AchievementScreen()
	{

	}

	/// <summary>
	/// Everything starts invisible so nothing appears before the data arrives.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		Canvas.alpha = 0;
        Background.color = new Color(0, 0, 0, 1);
		TextCanvas.alpha = 0;
		Vignette.alpha = 0;
		
        Background.gameObject.SetActive(false);
	}

    protected override void Start()
    {
        base.Start();
        // Captures the player and Params that were selected on entry, before the optional reset of
        // SelectedPlayer.Id below.
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.Achievement;
        ScreenData.SelectedPlayer.Id = ED_GreedCityManager.SelectedPlayer.Id;
        ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.SelectedPlayer.Alias;
        ScreenData.Params = ED_GreedCityManager.Params;

        if (ED_GreedCityManager.PreviousScreen == ScreenName.Home)
        {
            isMainAchievement = true;
            FirebaseAnalytics.SetCurrentScreen("Achievements", "Unlock Achievement");
        }      
        else
        {
            FirebaseAnalytics.SetCurrentScreen("Achievements", "View Achievement");
        }

        posY = TextCanvas.transform.localPosition.y;

        // When "Id" is present, SelectedPlayer.Id is switched to the local player's id. As a
        // result the GET is made for the local player, and YourDetails later stays hidden.
        if (ED_GreedCityManager.Params.ContainsKey("Id"))
        {
            Id = Convert.ToInt32(ED_GreedCityManager.Params["Id"]);
            ED_GreedCityManager.SelectedPlayer.Id = ED_GreedCityManager.Player.Id;
        }

        AchievementId = Convert.ToInt32(ED_GreedCityManager.Params["AchievementId"]);
        YourDetails.gameObject.SetActive(false);
        SocialCanvas.gameObject.SetActive(false);
        SocialCanvas.alpha = 0;

        GetAchievement();
    }

    private void GetAchievement()
    {
        this.TopMenuBar.StartLoading();
        this.MainMenuBar.StartLoading();

        // The selected player's id goes in the userId query. The reply arrives in
        // OnRequestFinished.
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/ViewAchievement/" + AchievementId + "?userId=" + ED_GreedCityManager.SelectedPlayer.Id), HTTPMethods.Get, OnRequestFinished);
        ED_Helper.HttpInfoAuthorized(request);
    }

    private void SaveAchievementViewed()
    {
        // The home refresh is flagged before the PUT is sent, so it does not depend on the PUT's
        // outcome.
        ED_GreedCityManager.RefreshHomeScreen = true;
        AchievementInfo info = new AchievementInfo();
        info.Id = Id;
        info.AchievementId = AchievementId;

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/ViewAchievement/" + AchievementId), HTTPMethods.Put, OnUpdateRequestFinished);
        ED_Helper.HttpInfoAuthorized(request, JsonConvert.SerializeObject(info));
    }

    private void OnUpdateRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
    }

    private void OnRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        // The loading indicators stop whether or not the request succeeded.
        this.TopMenuBar.EndLoading();
        this.MainMenuBar.EndLoading();

        // The view is reported only when the GET succeeded.
        if (isMainAchievement && response.IsSuccess)
        {
            SaveAchievementViewed();
        }

        if (response.IsSuccess)
        {
            try
            {
                PlayerAchievements data = JsonConvert.DeserializeObject<PlayerAchievements>(response.DataAsText);
                // Each channel is divided by 255, e.g. Red 255, Green 128, Blue 0 gives (1, 0.502,
                // 0, 1).
                ColorTint = new Color((float)data.ColorTint.Red / 255f, (float)data.ColorTint.Green / 255f, (float)data.ColorTint.Blue / 255f, 1);

                Header.text = data.Name;
                Description.text = data.Description;      
                
                // A null DateAchieved means the viewed player has not unlocked it, which selects
                // the locked branch.
                if (data.DateAchieved != null)
                {
                    // Converted to local time and formatted with the current culture's short date
                    // pattern.
                    DateUnlocked.text = "unlocked on " + data.DateAchieved.Value.ToLocalTime().ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
                    isUnlocked = true;
                    Background.gameObject.SetActive(true);

                    if (isMainAchievement)
                    {
                        // Replaces the date text that was just set.
                        DateUnlocked.text = "ACHIEVEMENT UNLOCKED";
                        achievementName = data.Name;
                        SocialCanvas.gameObject.SetActive(true);

                        FirebaseAnalytics.LogEvent("Achievement", "percent", 0.4f);
                        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventUnlockAchievement, FirebaseAnalytics.ParameterAchievementId, data.Name);
                    }
                }
                else
                {
                    DateUnlocked.text = "locked";
                    // Alpha 0 keeps the lerped Background transparent for the whole animation. The
                    // gray material marks the badge as locked.
                    ColorTint = new Color((float)data.ColorTint.Red / 255f, (float)data.ColorTint.Green / 255f, (float)data.ColorTint.Blue / 255f, 0);
                    Achievement.material = GrayEffect;
                    Background.gameObject.SetActive(false);
                }

                // The local player's own comparison row is shown only when a different player's
                // achievement is being viewed.
                YourDetails.gameObject.SetActive(ED_GreedCityManager.SelectedPlayer.Id == ED_GreedCityManager.Player.Id ? false : true);

                if (data.MyDateAchieved != null)
                {                    
                    YourDateColour.color = new Color(0f, 1f, 0f);
                    YourDateUnlocked.color = new Color(0f, 0f, 0f);
                    YourDateUnlocked.text = "you unlocked this on " + data.MyDateAchieved.Value.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
                }
                else
                {
                    YourDateColour.color = new Color(1f, 0f, 0f);
                    YourDateUnlocked.color = new Color(1f, 1f, 1f);
                    YourDateUnlocked.text = "you haven't unlocked this";
                }

                // The sprite is chosen by the Id in the response, not by AchievementId.
                Achievement.sprite = GetAchievementImage(data.Id);
                // Set last: if any earlier step throws, isEnabled stays false, the screen stays
                // hidden and only the message is logged.
                isEnabled = true;
            }
            catch(Exception ex)
            {
                Debug.Log ("ERROR: " + ex.Message);
            }
        }
        else
        {
			Debug.Log("RESPONSE: " + response.DataAsText);
		}
	}


    /// <summary>
    /// Maps achievement ids 1–11 and 13–16 to sprites. Id 12 and any other value return null, which
    /// leaves the Image without a sprite.
    /// </summary>
    private Sprite GetAchievementImage(int id)
    {
        switch (id)
        {
            case 1:
                return Achievements.FirstCustomer;

            case 2:
                return Achievements.Own3Businesses;

            case 3:
                return Achievements.Earn100CreditsInAWeek;

            case 4:
                return Achievements.Visit3Countries;

            case 5:
                return Achievements.Checkins10;

            case 6:
                return Achievements.Checkins50In24Hours;

            case 7:
                return Achievements.Friends5;

            case 8:
                return Achievements.FirstTournament;

            case 9:
                return Achievements.ProfilePicture;

            case 10:
                return Achievements.UpgradeLevel12;

            case 11:
                return Achievements.VIP3Businesses;

            case 13:
                return Achievements.Checkins100;

            case 14:
                return Achievements.Checkins1000;

            case 15:
                return Achievements.Earn1000CreditsInAWeek;

            case 16:
                return Achievements.Earn10000CreditsInAWeek;

            default:
                return null;
        }
    }

    public override void Update()
	{
        base.Update();

        // Until data is loaded, each frame forces the hidden state and rewinds animTimer to 0, so
        // the reveal starts from the beginning once enabled.
        if (isEnabled == false)
		{
			Canvas.alpha = 0;
            Background.color = new Color(0, 0, 0, 1);
			TextCanvas.alpha = 0;
			animTimer.TransitionPosition = 0;
				
			return;
		}

		// The position is still 0 only on the first enabled frame, before UpdateTransition
		// advances it, so the sound plays once at the start.
		if (animTimer.TransitionPosition == 0)
		{
            if (isMainAchievement)
                this.transform.GetComponent<AudioSource>().PlayOneShot(AchievementSFX);
        }
		
		animTimer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(AnimTime), true);
		// With AnimTime 1 the title finishes in 1 second and the text in 2.
		textAnimTimer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(AnimTime * 2f), true);

		//Animate the title
		float animValue = AnimCurve.Evaluate(animTimer.TransitionPosition);
		// The curve value scales x and y. The current z scale is kept.
		RectTransform.localScale = new Vector3(animValue, animValue, RectTransform.localScale.z);
		Canvas.alpha = Mathf.Lerp(0f, 1f, animTimer.TransitionPosition);
		TextCanvas.alpha = TextCurve.Evaluate(textAnimTimer.TransitionPosition);
		
		// The vignette fades in only for unlocked achievements, and the share panel only on the
		// Home path.
		if (isUnlocked) Vignette.alpha = TextCurve.Evaluate(animTimer.TransitionPosition);
        if (isMainAchievement) SocialCanvas.alpha = Mathf.Lerp(0f, 1f, animTimer.TransitionPosition);

		// SmoothStep eases y from -700 up to posY. At position 0.5 it sits midway, e.g. -350 when
		// posY is 0. The z value takes the TextCurve value.
		TextCanvas.transform.localPosition = new Vector3(TextCanvas.transform.localPosition.x, Mathf.SmoothStep(-700f, posY, textAnimTimer.TransitionPosition), TextCurve.Evaluate(textAnimTimer.TransitionPosition));
		
		// Each channel is lerped from 0 toward ColorTint. For example, a tint of (1, 0.5, 0, 1) at
		// position 0.5 gives (0.5, 0.25, 0, 0.5).
		Color screenColor = new Color(Mathf.Lerp(0, ColorTint.r, animTimer.TransitionPosition), Mathf.Lerp(0, ColorTint.g, animTimer.TransitionPosition),
			Mathf.Lerp(0, ColorTint.b, animTimer.TransitionPosition), Mathf.Lerp(0, ColorTint.a, animTimer.TransitionPosition));
		
        Background.color = screenColor;
    }

    /// <summary>
    /// The message and the hashtag line are escaped together as a single text parameter.
    /// achievementName is set only on the Home unlocked path. Otherwise String.Format inserts an
    /// empty name.
    /// </summary>
    public void ShareOnTwitter()
    {
        Application.OpenURL(TWITTER_ADDRESS +
                "?text=" + WWW.EscapeURL(String.Format("I just unlocked the '{0}' Achievement in Greed City!", achievementName) + Environment.NewLine
                                        + String.Format("http://www.game-site.example/achievement/index/{0} #GreedCity #iOS #Android", AchievementId)) +
                "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
    }   

    public void ShareOnFacebook()
    {
        ShareToFacebook("http://short-link.example/game", "Greed City", "Achievement Unlocked",
            String.Format("I just unlocked the '{0}' Achievement in Greed City!", achievementName), String.Format("https://assets-storage.example/social/{0}.png", AchievementId), "https://www.facebook.com");        
    }

    /// <summary>
    /// Each value is URL-escaped separately and appended as a query parameter of the feed dialog.
    /// </summary>
    private void ShareToFacebook(string linkParameter, string nameParameter, string captionParameter, string descriptionParameter, string pictureParameter, string redirectParameter)
    {
        Application.OpenURL(FACEBOOK_URL + "?app_id=" + FACEBOOK_APP_ID + "&link=" + WWW.EscapeURL(linkParameter) +
            "&name=" + WWW.EscapeURL(nameParameter) + "&caption=" + WWW.EscapeURL(captionParameter) +
            "&description=" + WWW.EscapeURL(descriptionParameter) + "&picture=" + WWW.EscapeURL(pictureParameter) +
            "&redirect_uri=" + WWW.EscapeURL(redirectParameter));
    }
}
