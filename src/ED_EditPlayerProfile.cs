/*
 * Loads the player's alias, email and description from the PlayerProfile endpoint into input
 * fields, gates the save button on field lengths and posts edits back. Awake sends the GET at once
 * with the AlphaBlack overlay at full alpha. Both response handlers unlock input and clear
 * AlphaBlack.interactable, the flag Update reads each frame to fade that overlay. If the loaded
 * email is missing or short, the player is asked to save their account, either going to SaveGame
 * with this screen bookmarked or going back. A successful save copies the new alias into
 * PlayerPrefs and both global player records.
 */
using BestHTTP;
using Firebase.Analytics;
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

/// <summary>
/// Shape of the JSON for the PlayerProfile endpoint, used both for the GET response and the POST
/// body.
/// </summary>
public class PlayerProfileAccountDetails
{
    public string Alias { get; set; }
    public string Email { get; set; }
    public string Description { get; set; }
}

public class ED_EditPlayerProfile : ED_Screen
{
    private FadeTimer alphaTimer = new FadeTimer();

    [Header("ALIAS")]
    public InputField Alias;
    public Text remainingAliasCharacters;

    [Header("EMAIL")]
    public InputField Email;

    [Header("DESCRIPTION")]
    public InputField Description;
    public Text remainingDescriptionCharacters;

    [Header("SAVE")]
    public CanvasGroup SaveButton;

    [Header("LOADING")]
    public CanvasGroup AlphaBlack;

    protected override void Awake()
    {
        base.Awake();

        // ScreenData is rebuilt with this screen's name and the globally selected player's id and
        // alias, so a bookmark taken later refers to this screen and player.
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.EditPlayerProfile;
        ScreenData.SelectedPlayer.Id = ED_GreedCityManager.SelectedPlayer.Id;
        ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.SelectedPlayer.Alias;

        alphaTimer.TransitionPosition = 1;
        AlphaBlack.alpha = 1;

        TopMenuBar.Header.text = ScreenData.SelectedPlayer.Alias;

        TopMenuBar.StartLoading();

        GetPlayerData();
    }

    protected override void Start()
    {
        base.Start();
        FirebaseAnalytics.SetCurrentScreen("Player", "EditPlayer");
    }

    public override void Update()
    {
        base.Update();

        // AlphaBlack.interactable is the signal the request code toggles; it is handed to the
        // timer each frame together with a 0.3 second span.
        alphaTimer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(0.30f), AlphaBlack.interactable);

        AlphaBlack.alpha = alphaTimer.TransitionPosition;
        // Raycasts stay blocked until the position reaches exactly 0, so taps are swallowed for
        // the whole fade.
        AlphaBlack.blocksRaycasts = (alphaTimer.TransitionPosition != 0);
    }

    public void GetPlayerData()
    {
        TopMenuBar.StartLoading();

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/PlayerProfile/"), HTTPMethods.Get, OnPlayerProfileRequestFinished);

        ED_Helper.HttpInfoAuthorized(request);
    }

    void OnPlayerProfileRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {

        // Input is unlocked before the null check, so a request that produced no response
        // (BestHTTP passes null on failure) still leaves the screen usable.
        TopMenuBar.EndLoading();
        CanvasGroup.interactable = true;
        FinishedLoading();
        AlphaBlack.interactable = false;

        if (response == null)
            return;

        if (response.IsSuccess)
        {
            try
            {
                PlayerProfileAccountDetails profile = JsonConvert.DeserializeObject<PlayerProfileAccountDetails>(response.DataAsText);

                Alias.text = profile.Alias;
                Email.text = profile.Email;
                Description.text = profile.Description;

                UpdateSaveButton();

                // Prompts when the email is null or at most 3 characters; for example, a
                // 3-character email enables Save in UpdateSaveButton yet still triggers this
                // prompt.
                if (profile.Email == null || profile.Email.Length <= 3)
                {
                    AlphaBlack.interactable = true;
                    NPBinding.UI.ShowAlertDialogWithMultipleButtons("Save Game", "You haven't saved your account details yet, do you want to save your details now?", new string[] { "Yes", "No" }, (string _buttonPressed) =>
                    {

                        if (_buttonPressed == "Yes")
                        {
                            ED_GreedCityManager.BookmarkScreen = ScreenData;
                            GoToScreen(ScreenName.SaveGame);
                        }

                        if (_buttonPressed == "No")
                        {
                            OnBackPressed();
                        }

                    });
                }

            }
            catch (Exception ex)
            {

                // Parse errors are only logged; fields assigned before the exception keep their
                // new values.
                Debug.Log("Error: " + ex.Message);
            }

        }
    }

    /// <summary>
    /// Same yes/no handling as the dialog callback above, but taking a bool instead of the button
    /// label.
    /// </summary>
    void DialogFinished(bool result)
    {
        if (result)
        {
            ED_GreedCityManager.BookmarkScreen = ScreenData;
            GoToScreen(ScreenName.SaveGame);
        }
        else
        {
            OnBackPressed();
        }
    }

    public void AliasChanged()
    {
        // Display only: for example, "bob" shows 3/15, and nothing here shortens the text.
        remainingAliasCharacters.text = string.Format("{0}/15", Alias.text.Length);
        UpdateSaveButton();
    }

    void UpdateSaveButton()
    {
        // Both email and alias need at least 3 characters, and the description is not checked; the
        // disabled state is drawn at 20% opacity.
        SaveButton.interactable = (Email.text.Length >= 3 && Alias.text.Length >= 3);

        if (SaveButton.interactable)
            SaveButton.alpha = 1;
        else
            SaveButton.alpha = 0.20f;
    }

    public void DescriptionChanged()
    {
        remainingDescriptionCharacters.text = string.Format("{0}/160", Description.text.Length);
    }

    public void SaveChanges()
    {
        // Home and profile screens are flagged for refresh before the request is sent, so the
        // flags stay set even if the save fails.
        ED_GreedCityManager.RefreshHomeScreen = true;
        ED_GreedCityManager.RefreshProfileScreen = true;

        TopMenuBar.StartLoading();
        MainMenuBar.StartLoading();
        AlphaBlack.interactable = true;

        var playerprofile = new PlayerProfileAccountDetails();
        playerprofile.Alias = Alias.text;
        playerprofile.Description = Description.text;
        playerprofile.Email = Email.text; 

        string profileJson = JsonConvert.SerializeObject(playerprofile);

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/PlayerProfile/"), HTTPMethods.Post, OnPlayerSaveChangesFinished);

        ED_Helper.HttpInfoAuthorized(request, profileJson);
    }

    void OnPlayerSaveChangesFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        TopMenuBar.EndLoading();
        CanvasGroup.interactable = true;
        FinishedLoading();
        AlphaBlack.interactable = false;

        if (response == null)
            return;

        if (response.IsSuccess)
        {
            try
            {
                // The POST response is parsed as the saved profile, so the server's values replace
                // what was typed.
                PlayerProfileAccountDetails profile = JsonConvert.DeserializeObject<PlayerProfileAccountDetails>(response.DataAsText);

                Alias.text = profile.Alias;
                Email.text = profile.Email;
                Description.text = profile.Description;

                // The alias is persisted under the "Alias" key and copied into both the selected
                // player and the current player.
                PlayerPrefs.SetString("Alias", profile.Alias);

                ED_GreedCityManager.SelectedPlayer.Alias = profile.Alias;
                ED_GreedCityManager.Player.Alias = profile.Alias;

                TopMenuBar.Header.text = ED_GreedCityManager.Player.Alias;

                UpdateSaveButton();

                ED_Helper.ShowMessageBox("success", "your details have been updated", "Ok");
                Debug.Log("SUCCESS");
            }
            catch (Exception ex)
            {
                // A success status with an unparsable body is reported with the server message and
                // raw text, just as a failed status is.
                Debug.Log("ERROR: " + response.Message + " :: " + response.DataAsText + System.Environment.NewLine+ ex.Message);
                ED_Helper.ShowMessageBox(response.Message, response.DataAsText, "Ok");
            }

        }
        else
        {
            ED_Helper.ShowMessageBox(response.Message, response.DataAsText, "Ok");
            Debug.Log("ERROR: " + response.Message + " :: " + response.DataAsText);
        }
    }
}
