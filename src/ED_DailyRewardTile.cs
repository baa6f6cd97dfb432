/*
 * Home card for a daily reward. Each frame it counts down to EndDateTime and shows the time left
 * as localized hours, minutes and seconds. When the countdown runs out, it asks the home screen to
 * reload its details, once per tile. Its image is either the home screen's bundled daily icon or a
 * picture downloaded by name. A successful download becomes the sprite and resets the image's
 * rotation and colour.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using System;

public class ED_DailyRewardTile : ED_HomeCardBase
{
    public Text Header;
    public Text Mission;
    public Text Info;
    public Text Reward;

    public Image Image;

    /// <summary>
    /// Makes sure the expired-countdown refresh is requested only once for this tile.
    /// </summary>
    bool onceOnly = true;

    [HideInInspector]
    public string URL;

    /// <summary>
    /// Compared with DateTime.UtcNow, so it is treated as a UTC time.
    /// </summary>
    public DateTime EndDateTime;

    private void Update()
    {

        TimeSpan ts = EndDateTime.Subtract(DateTime.UtcNow);

        string display = string.Empty;

        // The cast truncates. 59m59s gives 0, so the minutes branch handles it, and TotalHours
        // includes days, so 26 hours left shows as "26 hours".
        if ((int)ts.TotalHours > 0)
        {
            if ((int)ts.TotalHours == 1)
                display = string.Format("{0} {1}, ", (int)ts.TotalHours, Language.Get("hour"));
            else
                display = string.Format("{0} {1}, ", (int)ts.TotalHours, Language.Get("hours"));

            // For 1.5 hours left this produces "1 hour, 30 min, 0 seconds". Only the seconds word
            // changes between singular and plural here.
            if (ts.Seconds == 1)
                display += string.Format("{0} {2}, {1} {3}", ts.Minutes, ts.Seconds, Language.Get("min"), Language.Get("second"));
            else
                display += string.Format("{0} {2}, {1} {3}", ts.Minutes, ts.Seconds, Language.Get("min"), Language.Get("seconds"));
        }
        else if (ts.Minutes > 0)
        {
            if (ts.Minutes == 1)
                display = string.Format("{0} {1}, ", ts.Minutes, Language.Get("minute"));
            else
                display = string.Format("{0} {1}, ", ts.Minutes, Language.Get("minutes"));

            display += string.Format("{0} {1}", ts.Seconds, Language.Get("seconds"));
        }
        else if (ts.Seconds > 0)
        {
            if (ts.Seconds == 1)
                display = string.Format("{0} {1}", ts.Seconds, Language.Get("second"));
            else
                display = string.Format("{0} {1}", ts.Seconds, Language.Get("seconds"));
        }

        // Display is empty once less than one whole second remains, and also for any time already
        // past.
        if (string.IsNullOrEmpty(display))
        { 
            if (onceOnly)
            {
                onceOnly = false;
                Info.text = "refreshing...";
                // The flag is set before GetHomeScreenDetails is called.
                ED_GreedCityManager.RefreshHomeScreen = true;
                HomeScreen.GetHomeScreenDetails();
            }
        }
        else
            Info.text = "this reward unlocks in" + Environment.NewLine + display;
    }

    /// <summary>
    /// Hides each text whose content is empty. Call it after the texts are filled.
    /// </summary>
    public void UpdateText()
    {
        Header.gameObject.SetActive(!string.IsNullOrEmpty(Header.text));
        Mission.gameObject.SetActive(!string.IsNullOrEmpty(Mission.text));
        Info.gameObject.SetActive(!string.IsNullOrEmpty(Info.text));
        Reward.gameObject.SetActive(!string.IsNullOrEmpty(Reward.text));
    }

    /// <summary>
    /// Once an image is set, its rotation goes back to zero and its colour to opaque white.
    /// </summary>
    private void FinishedLoadingImage()
    {
        Image.rectTransform.rotation = Quaternion.Euler(0, 0, 0);
        Image.color = new Color(1, 1, 1, 1);
    }

    public void LoadImage(string imageName)
    {
        bool loaded = false;
        // The name "Daily" uses the home screen's bundled icon with no download.
        if (imageName == "Daily")
        {
            Image.sprite = HomeScreen.DailyRewardIcon;
            loaded = true;
            FinishedLoadingImage();
        }

        if(!loaded)
        { 
            // Any other name is fetched by appending it to a fixed base address.
            HTTPRequest request = new HTTPRequest(new Uri(string.Format("{0}{1}", "https://cdn.example/home-icons/", imageName)),
                ImageDownloaded);
            request.Send();
        }
    }


    /// <summary>
    /// The callback for the HTTP request
    /// </summary>
    void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        // The sprite changes only when the request finishes with success. Every other state is
        // logged and the image stays as it was.
        switch (req.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    // The 256x256 size is only a starting point. LoadImage resizes the texture to
                    // the downloaded image, and the sprite rect reads tex.width and tex.height.
                    Texture2D tex = new Texture2D(256, 256);
                    tex.LoadImage(resp.Data);

                    Image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

                    FinishedLoadingImage();
                }
                else
                {
                    Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                    resp.StatusCode,
                                                    resp.Message,
                                                    resp.DataAsText));
                }
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));

                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");
                break;

            // Connecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                Debug.LogError("Processing the request Timed Out!");
                break;
        }
    }
}
