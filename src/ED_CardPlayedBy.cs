/*
 * Row that shows a player who played a card, with a live countdown to when that play expires.
 * UpdateDetails starts a profile-picture download only when the URL changes, and shows DefaultPic
 * until the download arrives. Once isEnabled is set, Update rewrites the relative play time and
 * the remaining time every frame. OnPressed copies the row's player into
 * ED_GreedCityManager.SelectedPlayer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class ED_CardPlayedBy : MonoBehaviour
{
    [HideInInspector]
    public int PlayerId;
    public Text Alias;
    public Text Description;

    public Text RemainingTime;
    public Image ProfilePic;
    public Sprite DefaultPic;

    [HideInInspector]
    public DateTime DatePlayed;
    [HideInInspector]
    public DateTime DateValidUntil;

    private string profileURL;

    [HideInInspector]
    public bool isEnabled = false;

    public void UpdateDetails(string imageUrl)
    {
        // If the same URL is passed again, the method returns early, so a rebind to the same
        // player neither restarts the download nor flashes the default picture.
        if (imageUrl != profileURL)
            profileURL = imageUrl;
        else
            return;


        ProfilePic.sprite = DefaultPic;
        StartCoroutine(GetProfileImage(imageUrl));
    }

    public void OnPressed()
    {
        ED_GreedCityManager.SelectedPlayer.Id = PlayerId;
        ED_GreedCityManager.SelectedPlayer.Alias = Alias.text;
    }

    void Update()
    {
        if (!isEnabled) return;

        Description.text = string.Format("played this card {0}", ED_RelativeTimeConverter.GetLocalRelativeTime(DatePlayed));

        RemainingTime.text = "test";
        // DateValidUntil is converted to local time before subtracting, so it is compared against
        // DateTime.Now in the same time zone.
        TimeSpan diff = DateValidUntil.ToLocalTime().Subtract(DateTime.Now);
        
        // The largest nonzero unit picks the format; for example, 1 day 3 h 4 m 5 s gives "ends in
        // 1 day, 3h 4m 5s", and 45 seconds gives "ends in 45 seconds remaining".
        if (diff.Days > 0)
            RemainingTime.text = string.Format("ends in {0} {1}, {2}h {3}m {4}s", diff.Days , (diff.Days == 1 ? "day" : "days"), diff.Hours, diff.Minutes, diff.Seconds);
        else if (diff.Hours >= 1)
            RemainingTime.text = string.Format("ends in {0} {1}, {2}m {3}s remaining", diff.Hours , (diff.Hours == 1 ? "hour" : "hours"), diff.Minutes, diff.Seconds);
        else if (diff.Minutes >= 1)
            RemainingTime.text = string.Format("ends in {0} {1}, {2}s remaining", diff.Minutes, (diff.Minutes == 1 ? "minute" : "minutes"), diff.Seconds);
        else 
            RemainingTime.text = string.Format("ends in {0} {1} remaining", diff.Seconds, (diff.Seconds == 1 ? "second" : "seconds"));
    }

    IEnumerator GetProfileImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        bool isValid = false;

        // The image counts as valid only if a header whose trimmed key is exactly "CONTENT-TYPE"
        // has a PNG or JPEG value; otherwise the row keeps the default picture.
        foreach (var item in www.responseHeaders)
        {
            if (item.Key.Trim() == "CONTENT-TYPE" && (item.Value.Trim() == "image/png" | item.Value.Trim() == "image/jpeg" | item.Value.Trim() == "image\\jpeg" | item.Value.Trim() == "image\\png"))
            {
                isValid = true;
                break;
            }
            else
                isValid = false;
        }
        // A download for a URL the row has since been rebound from is dropped.
        if (isValid && url == profileURL)
        {
            Texture2D texture = www.texture;
            ProfilePic.sprite = Sprite.Create(texture,
                                         new Rect(0, 0, texture.width, texture.height),
                                         new Vector2(0.5f, 0.5f));
        }
        www.Dispose();
    }
}
