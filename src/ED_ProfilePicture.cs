/*
 * Shows a player's profile picture. Awake loads it from the "ProfileURL" parameter through
 * ED_LoadProfileImage, and the loaded event sets the sprite and ends the loading bar. The camera
 * or album picker returns a texture that is cropped to a centred square, resized to 256x256 and
 * encoded as JPEG at quality 85. That JPEG is uploaded as a raw body and shown at once. SavePhoto
 * writes the loader's ProfileTexture to the device gallery. For players other than the current
 * one, the context menu buttons are hidden.
 */
using UnityEngine;
using BestHTTP;
using System;
using System.IO;
using NPBinding = VoxelBusters.NativePlugins.NPBinding;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Analytics;
using VacuumShaders.TextureExtensions;

public class ED_ProfilePicture : ED_Screen {

    private Image ProfileImage;
    private ED_LoadProfileImage profileImageLoader;

    public ED_ContextMenu ContextMenu;

    #region "INIT"
    protected override void Awake() {
        base.Awake();

        profileImageLoader = GetComponent<ED_LoadProfileImage>();
        // Looks up the child named "Image"; Awake fails if that child or its Image component is
        // absent.
        ProfileImage = transform.Find("Image").GetComponent<Image>();

        // Subscribed before GetProfileImage is called, so the handler is in place when the image
        // arrives.
        profileImageLoader.OnImageLoaded += ProfileImage_OnImageLoaded;

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.ProfilePicture;
        ScreenData.SelectedPlayer.Id = ED_GreedCityManager.SelectedPlayer.Id;
        ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.SelectedPlayer.Alias;

        TopMenuBar.Header.text = ScreenData.SelectedPlayer.Alias;

        TopMenuBar.StartLoading();

        String profileURL;
        // If the key is absent, no load starts and the loading bar started above stays on.
        if (ED_GreedCityManager.Params.TryGetValue("ProfileURL", out profileURL)) {
            Debug.Log("URL: " + profileURL);
            profileImageLoader.GetProfileImage(profileURL);
        }
        else {
            Debug.Log("NO KEY");
        }
    }

    protected override void Start() {
        base.Start();

        // Both branches set the same header; the only difference is that other players' buttons
        // are hidden.
        if (ScreenData.SelectedPlayer.Id == ED_GreedCityManager.Player.Id) {
            ContextMenu.UpdateHeader("PROFILE PICTURE OPTIONS");
        }
        else {
            ContextMenu.UpdateHeader("PROFILE PICTURE OPTIONS");
            ContextMenu.HideButtons();
        }
        FirebaseAnalytics.SetCurrentScreen("Player", "ProfilePicture");
    }
    #endregion

    #region "EVENTS"
    void ProfileImage_OnImageLoaded(Sprite sprite) {
        ProfileImage.sprite = sprite;
        // An opaque white tint shows the sprite in its own colours.
        ProfileImage.color = new Color(1, 1, 1, 1);
        TopMenuBar.EndLoading();
    }
    #endregion

    #region "BUTTON PRESSES"

    #region "SAVE"
    public void TakePhoto() {
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        // Unlike ChooseFromLibrary, no loading starts here; PickImageFinished starts it once an
        // image is selected.
        NPBinding.MediaLibrary.PickImage(eImageSource.CAMERA, 1.0f, PickImageFinished);
    }

    public void ChooseFromLibrary() {
        TopMenuBar.StartLoading();
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.MediaLibrary.PickImage(eImageSource.ALBUM, 1.0f, PickImageFinished);
    }

    private void PickImageFinished(ePickImageFinishReason _reason, Texture2D _image) {

        try {
            // Only a selected image is processed. Any other reason ends loading and closes the
            // menu.
            if (_reason == ePickImageFinishReason.SELECTED) {
                Debug.Log("Reason = " + _reason);
                Debug.Log("Texture = " + _image);

                TopMenuBar.StartLoading();
                MainMenuBar.StartLoading();

                // RESIZE THE TEXTURE
                int width = _image.width;
                int height = _image.height;

                // Portrait: crops a width-by-width square centred vertically. Example: 1080x1920
                // gives a y offset of (1920-1080)/2 = 420.
                if (width < height) {
                    // portrait
                    Color[] pixels = _image.GetPixels(0, ((height - width) / 2), width, width);

                    Texture2D newImage = new Texture2D(width, width);
                    newImage.SetPixels(pixels);
                    newImage.Apply();
                    newImage.ResizePro(256,256, true);


                    byte[] bytes = newImage.EncodeToJPG(85);
                    

                    //UPLOAD TO SERVER
                    HTTPRequest uploadRequest = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/UploadPhoto"), HTTPMethods.Post, OnUploadFinished);
                    // The JPEG bytes are sent as the raw body, with an explicit length and content
                    // type.
                    uploadRequest.AddHeader("Content-Type", "image/jpeg");
                    uploadRequest.UploadLength = bytes.Length;
                    uploadRequest.UploadStream = new MemoryStream(bytes);
                    ED_Helper.HttpInfoAuthorized(uploadRequest);

                    // UPDATE THE IMAGE
                    ProfileImage.sprite = Sprite.Create(newImage, new Rect(0, 0, newImage.height, newImage.width), new Vector2(0.5f, 0.5f));
                }

                // Covers square images too. Example: 1920x1080 gives an x offset of (1920-1080)/2
                // = 420 and a 1080x1080 crop.
                if (width >= height) {
                    // LANDSCAPE
                    Color[] pixels = _image.GetPixels(((width - height) / 2), 0, height, height);

                    Texture2D newImage = new Texture2D(height, height);
                    newImage.SetPixels(pixels);
                    newImage.Apply();
                    newImage.ResizePro(256,256, true);

                    byte[] bytes = newImage.EncodeToJPG(85);

                    //UPLOAD TO SERVER
                    HTTPRequest uploadRequest = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/UploadPhoto"), HTTPMethods.Post, OnUploadFinished);
                    uploadRequest.AddHeader("Content-Type", "image/jpeg");
                    uploadRequest.UploadLength = bytes.Length;
                    uploadRequest.UploadStream = new MemoryStream(bytes);
                    ED_Helper.HttpInfoAuthorized(uploadRequest);
                    
                    // UPDATE THE IMAGE
                    ProfileImage.sprite = Sprite.Create(newImage, new Rect(0, 0, newImage.height, newImage.width), new Vector2(0.5f, 0.5f));
                }

            }
            else {
                MainMenuBar.EndLoading();
                TopMenuBar.EndLoading();
                ContextMenu.HideMenu();
            }
        }
        catch (Exception e) {
            // Any failure during cropping, encoding or the request setup ends both loading bars,
            // closes the menu and shows the exception message.
            MainMenuBar.EndLoading();
            TopMenuBar.EndLoading();
            ContextMenu.HideMenu();
            ED_Helper.ShowMessageBox("ERROR", e.Message, "Ok");
        }
    }

    public void SavePhoto() {
        NPBinding.MediaLibrary.SaveImageToGallery(profileImageLoader.ProfileTexture, SaveImageToGalleryFinished);
    }

    /// <summary>
    /// Reports the result either way, then closes the context menu.
    /// </summary>
    private void SaveImageToGalleryFinished(Boolean _saved) {
        if (_saved)
            ED_Helper.ShowMessageBox("SAVE", "Image saved successfully", "Ok");
        else
            ED_Helper.ShowMessageBox("ERROR", "Unable to save image", "Ok");

        ContextMenu.HideMenu();
    }
    #endregion

    private void OnUploadFinished(HTTPRequest originalRequest, HTTPResponse response) {
        // The menu closes and loading ends before the null check, so a missing response still
        // leaves the screen usable.
        ContextMenu.HideMenu();
        MainMenuBar.EndLoading();
        TopMenuBar.EndLoading();
        if (response == null) return;
        if (response.IsSuccess) {
            ED_Helper.ShowMessageBox("Success", "Profile picture uploaded successfully", "Ok");
        }
        else {
            ED_Helper.ShowMessageBox("unable to upload profile picture", response.DataAsText, "Ok");
        }
    }
    #endregion
}
