/*
 * Wraps the Facebook SDK in one persistent scene object. InitFB must run first: it starts the SDK,
 * and the init and login callbacks keep IsLoggedIn in step with FB.IsLoggedIn. Share, ShareBrag
 * and Invite open SDK dialogs, and each result goes to a callback that logs success or shows
 * errors through ED_Helper.ShowMessageBox. While SDK UI covers the game, OnHideUnity pauses game
 * time.
 */
using System.Collections.Generic;
using Facebook.Unity;
using System;
using UnityEngine;

public class ED_FacebookManager : MonoBehaviour
{
	private static ED_FacebookManager _instance = null;
	public static ED_FacebookManager Instance
	{
		// With no instance, AddComponent runs Awake at once, which stores the new component in
		// _instance.
		get { return _instance ?? new GameObject ("FacebookManager").AddComponent<ED_FacebookManager>(); }
	}

	public bool IsLoggedIn { get;set; }

	public const string AppLinkURL = "https://cdn.example/website/AppLinkTest.html";
	public Sprite ProfilePic { get;set; }
	void Awake ()
	{
		// A second copy destroys its own object, so one manager survives scene loads.
		if (_instance != null) 
		{
			Destroy(this.gameObject);
		} 
		else 
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
			IsLoggedIn = false;
		}
	}

	void OnEnable ()
	{
		// Sets the instance again if an enabled component finds none registered.
		if (_instance == null) 
		{
			_instance = this;
		}
	}
	
	void OnDestroy ()
	{
        // A duplicate destroyed in Awake must not clear the surviving instance.
        if (_instance != this) { return; }
		_instance = null;
	}

	public void InitFB()
	{
		if(!FB.IsInitialized)
			FB.Init(OnInitComplete, OnHideUnity);
		else
			IsLoggedIn = FB.IsLoggedIn;

		// On first init this logs before OnInitComplete runs, so it shows the state before the SDK
		// reports login.
		Debug.Log("InitFB - "+IsLoggedIn);
	}

	void OnInitComplete()
	{
		if(FB.IsInitialized)
		{
			FB.ActivateApp ();
			Debug.Log ("FB is logged in");
		}
		else
			Debug.Log ("FB is not logged in");

		// Read even when init failed, so IsLoggedIn follows the SDK in every case.
		IsLoggedIn = FB.IsLoggedIn;
	}

	public void LoginToFacebook()
	{
		var perms = new List<string>(){"public_profile", "email", "user_friends"};
		FB.LogInWithReadPermissions(perms, AuthCallback);
	}

	void AuthCallback (ILoginResult result) 
	{
		// Updated before branching, so a cancelled or failed login still refreshes the flag.
		IsLoggedIn = FB.IsLoggedIn;
		if (result.Cancelled) {
			Debug.Log ("Login cancelled");
		} else if (!string.IsNullOrEmpty (result.Error)) {
			ED_Helper.ShowMessageBox("Error", "Error: " + result.Error, "Ok");
		} else {
			GetProfile ();
		}
	}

	void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown) {
			// A timeScale of 0 freezes time-based gameplay while the SDK UI is shown, and 1
			// resumes it.
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}

	public void GetProfile()
	{
	}
	void DisplayUsername (IResult result)
	{
		Debug.Log ("Facebook Profile Name: " + result.ResultDictionary["first_name"]);
	}
	
	void DisplayProfilePic (IGraphResult result)
	{
		if (result.Texture != null) {
			// Takes the lower-left 128 by 128 pixels of the texture, with the pivot at the
			// bottom-left corner.
			ProfilePic = Sprite.Create (result.Texture, new Rect (0, 0, 128, 128), new Vector2 ());
		}
	}

	public void Share()
	{
		FB.FeedShare(
			string.Empty,
			new Uri(AppLinkURL),
		                "Greed City",
		                "tap to download on iPhone or iPad",
		                "Loving this game at the moment, it's free & worth checking out",
						new Uri("https://cdn.example/website/FacebookPost.png"),
		                string.Empty,
						ShareCallback);
	}

	void ShareCallback (IResult result) 
	{
		if (result.Cancelled) {
			Debug.Log ("Share cancelled");
		} else if (!string.IsNullOrEmpty (result.Error)) {
			ED_Helper.ShowMessageBox("Error", "Error: " + result.Error, "Ok");
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			Debug.Log ("Success on share!");
		}
	}

	public void Invite()
	{
		var appLinkUrl = new Uri (AppLinkURL);
		var previewImageUrl = new Uri("https://cdn.example/website/FacebookPost.png");
		// Uses the mobile-only SDK API.
		FB.Mobile.AppInvite(appLinkUrl, previewImageUrl, InviteCallback); 
	}

	void InviteCallback (IResult result) 
	{
		if (result.Cancelled) {
			Debug.Log ("Invite cancelled");
		} else if (!string.IsNullOrEmpty (result.Error)) {
			ED_Helper.ShowMessageBox("Error", "Error: " + result.Error, "Ok");
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			Debug.Log ("Success on Invite!");
		}
	}

	public void ShareBrag()
	{
		FB.ShareLink (new Uri(AppLinkURL),
		              "My Greed City Empire is growing!",
		              "I just purchased the Beverly Hills Hotel in Umhlanga Rocks, Kwazulu Natal, South Africa!",
						new Uri("https://cdn.example/website/FacebookPost.png"),
		         ShareCallback);
	}

	void ShareCallback (IShareResult result) 
	{
		Debug.Log ("ShareCallback");
		// Unlike the other callbacks, this checks only for a null error and never for
		// cancellation.
		if (result.Error != null) {
			ED_Helper.ShowMessageBox("ShareCallback", "ShareCallback: " + result.Error, "Ok");
		} else {
			Debug.Log (result.RawResult);
		}
	}

	public void GetAppLink ()
	{
	}
	public void GetMobileAppLink ()
	{
	}

	void DeepLinkCallback (IAppLinkResult result) 
	{
		// Adds a numbered tag only for fields that are not null, with no separators. For example,
		// Extras {a: 1} alone gives ".1)a -> 1".
		string str = ".";
		if (result.Extras != null) 
		{
			string strExtras = "";
			foreach (KeyValuePair<string, object> pair in result.Extras) {
				strExtras+=String.Format("{0} -> {1}", pair.Key, pair.Value);
			}
			str += "1)"+strExtras;
		}
		if (result.ResultDictionary != null) 
		{
			string strResult = "";
			foreach (KeyValuePair<string, object> pair in result.ResultDictionary) {
				strResult+=String.Format("{0} -> {1}", pair.Key, pair.Value);
			}
			str += "2)"+strResult;
		}
		if (result.Url != null)
			str += "3)"+result.Url;

		if (result.TargetUrl != null)
			str += "4)"+result.TargetUrl;

		if (result.RawResult != null)
			str += "5)"+result.RawResult;

		if (result.Ref != null)
			str += "6)"+result.Ref;

		ED_Helper.ShowMessageBox ("DeepLink", str, "Ok");
	}
}
