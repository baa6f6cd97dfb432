/*
 * Runs a Facebook sign-in screen. On start it initializes the Facebook SDK if needed and then asks
 * for read permissions. Once the user is logged in, it fetches the email from the Graph API and
 * posts it with the Facebook id, alias, user guid and device details to the game server's register
 * endpoint. A successful reply is saved to PlayerPrefs as the logged-in account and its settings,
 * and the screen then returns to the bookmarked screen. The status text reports each step along
 * the way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using BestHTTP;
using Newtonsoft.Json;
using Firebase.Analytics;

public class ED_FacebookLogin : ED_Screen
{
    public Text status;
    public Text FacebookLogin;

    protected override void Awake()
    {
        base.Awake();
        // Awake runs before Start, so the labels are localized before Start and the callbacks
        // overwrite status with progress text.
        Translate();
    }

    protected override void Start()
    {
        base.Start();

        Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen("LoginSignup", "Facebook");

        // Both branches end in the same permission request. On the init path it is made from
        // OnInitComplete once the SDK reports back.
        if(!FB.IsInitialized)
            FB.Init(OnInitComplete, OnHideUnity);
        else
        {
            FB.ActivateApp();
            FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, AuthCallback);
        }

        // The loading indicator started here is ended in the cancelled-login, no-response and
        // server-error branches.
        TopMenuBar.StartLoading();
    }

    private void Translate()
    {
        FacebookLogin.text = Language.Get("FacebookLogin", "LOGIN");
        status.text = Language.Get("Status", "LOGIN");
    }

    private void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            status.text = Language.Get("InitializeComplete", "LOGIN");
            FB.ActivateApp();
            FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, AuthCallback);
        }
        else
        {
            status.text = Language.Get("InitializeFailed", "LOGIN");
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    
    /// <summary>
    /// Passed to FB.Init as the callback for when the SDK hides or shows the game. It changes
    /// nothing.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
    }
    
    private void AuthCallback(ILoginResult result)
    {
        // This tests the SDK's login state rather than the result. A failed or cancelled login
        // goes to the else branch, which tells the two apart by whether result.Error is empty.
        if (FB.IsLoggedIn)
        {
            var aToken = AccessToken.CurrentAccessToken;
            
            Debug.Log(aToken.UserId);
            status.text = aToken.UserId;

            // The Graph request is asynchronous, so the permission loop below runs before the
            // email arrives. LoginViaFacebook is called only from this callback.
            FB.API("/me?fields=email", HttpMethod.GET, (graphResult) => {
                if(!string.IsNullOrEmpty(graphResult.Error))
                {
                    Debug.Log("could not get email address");
                    status.text = Language.Get("FailedToGetEmail", "LOGIN");
                }
                else
                {
                    string email = graphResult.ResultDictionary["email"] as string;
                    Debug.Log(email);
                    LoginViaFacebook(aToken.UserId, email);
                }

            });

            foreach (string perm in aToken.Permissions)
            {
                Debug.Log(perm);
            }
        }
        else
        {
            Debug.Log("User cancelled login");
            TopMenuBar.EndLoading();
            if (!string.IsNullOrEmpty(result.Error))
                status.text = Language.Get("LoginFailedStatus", "LOGIN") + System.Environment.NewLine + result.Error;
            else
                status.text = Language.Get("LoginCancelled", "LOGIN");

        }
    }

    private void LoginViaFacebook(string FacebookId, string Email)
    {
        status.text = string.Format(Language.Get("ConnectingToGreedCity", "LOGIN"), Email);

        // Alias and UserGuid come from the PlayerPrefs keys written by a previous successful
        // reply. With no stored guid, the string of Guid.Empty is parsed instead.
        var userData = new RegisterPlayerV2
        {
            Email = Email,
            Password = string.Empty,
            Alias = PlayerPrefs.GetString("Alias", string.Empty),
            UserGuid = new System.Guid(PlayerPrefs.GetString("UserGuid", System.Guid.Empty.ToString())), 
            FacebookId = FacebookId,
            UniqueDeviceId = ED_GreedCityManager.UniqueDeviceId,
            VersionId = ED_GreedCityManager.VersionNum,
            PlatformId = 3
        };

        var request = new HTTPRequest(new System.Uri(ED_Globals.GreedURL + "API/Register/"), HTTPMethods.Post, OnFacebookLoginRequestFinished);
        ED_Helper.HttpInfo(request, 3, JsonConvert.SerializeObject(userData));
    }

    private void OnFacebookLoginRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        // A null response means no reply was received at all, so only a connection message is
        // shown and nothing is stored.
        if (response == null)
        {
            TopMenuBar.EndLoading();
            ED_Helper.ShowMessageBox(Language.Get("ConnectionIssue", "LOGIN"), Language.Get("NoResponse", "LOGIN"), "Ok");
            return;
        }

        if (response.IsSuccess)
        {
            status.text += "loading...";
            var userResponse = JsonConvert.DeserializeObject<UserResponse>(response.DataAsText);
            
            // These values identify the account on later logins. LoginViaFacebook reads Alias and
            // UserGuid back from these keys.
            PlayerPrefs.SetString("Alias", userResponse.Alias);
            PlayerPrefs.SetInt("isLoggedIn", 1);
            PlayerPrefs.SetString("UserGuid", userResponse.UserGuid.ToString());
            PlayerPrefs.SetInt("Guest", 0);
            PlayerPrefs.SetInt("UserId", userResponse.Id);

            //user prefs load
            PlayerPrefs.SetInt("PushAccepted", userResponse.UserSettings.isToastEnabled ? 1 : 0);
            // PlayerPrefs has no bool type, so each setting is stored as 1 for true and 0 for
            // false. Enum-like ids and time parts are cast to int.
            PlayerPrefs.SetInt("isLocationEnabled", userResponse.UserSettings.isLocationEnabled ? 1 : 0);
            PlayerPrefs.SetInt("isMetricEnable", userResponse.UserSettings.isMetricSystemEnabled ? 1 : 0);
            PlayerPrefs.SetInt("chatLockStatusId", (int)userResponse.UserSettings.ChatLockStatusId);
            PlayerPrefs.SetInt("ToastOnAvailableCheckins", userResponse.UserSettings.ToastOnAvailableCheckins ? 1 : 0);
            PlayerPrefs.SetInt("ToastNewChatMessage", userResponse.UserSettings.ToastNewChatMessage ? 1 : 0);
            PlayerPrefs.SetInt("ToastBusinessSold", userResponse.UserSettings.ToastBusinessSold ? 1 : 0);
            PlayerPrefs.SetInt("ToastOutOfStock", userResponse.UserSettings.ToastOutOfStock ? 1 : 0);
            PlayerPrefs.SetInt("UseCustomSFX", userResponse.UserSettings.UseCustomSFX ? 1 : 0);
            PlayerPrefs.SetInt("CustomSFXId", (int)userResponse.UserSettings.CustomSFXId);
            PlayerPrefs.SetInt("DisableNotificationsDuringNight", userResponse.UserSettings.DisableNotificationsDuringNight ? 1 : 0);
            PlayerPrefs.SetInt("FromTimeHour", (int)userResponse.UserSettings.FromTimeHour);
            PlayerPrefs.SetInt("FromTimeMin", (int)userResponse.UserSettings.FromTimeMin);
            PlayerPrefs.SetInt("ToTimeHour", (int)userResponse.UserSettings.ToTimeHour);
            PlayerPrefs.SetInt("ToTimeMin", (int)userResponse.UserSettings.ToTimeMin);

            // Writes the preferences out before the screen changes, so the login persists even if
            // the app closes afterwards.
            PlayerPrefs.Save();

            ED_GreedCityManager.ReturnToBookmarkedScreen();
        }
        else
        {
            // For a non-success status, the raw response body is shown as the error message and
            // the status line is cleared.
            TopMenuBar.EndLoading();
            status.text = "";
            ED_Helper.ShowMessageBox(Language.Get("Error").ToUpper(), response.DataAsText, "Ok");
        }

    }

    

    /// <summary>
    /// Sets status by priority. An error wins first, then a cancelled result's raw text, then any
    /// non-empty raw result, and otherwise a fixed "Empty Response" line. A null result stops early
    /// with "Null Response".
    /// </summary>
    protected void HandleResult(IResult result)
    {
        if (result == null)
        {
            status.text = "Null Response\n";
            return;
        }

        if (!string.IsNullOrEmpty(result.Error))
        {
            status.text = result.Error;
        }
        else if (result.Cancelled)
        {
            status.text = result.RawResult;
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            status.text = result.RawResult;
        }
        else
        {
            status.text = "Empty Response\n";
        }
    }
}
