/*
 * Fetches a profile picture from a URL and raises OnImageLoaded with a sprite pivoted at its
 * centre. URLs containing the Facebook graph host go through the Facebook SDK, initializing it
 * first if needed; others are downloaded over BestHTTP into a placeholder texture carried in the
 * request's Tag. Failures are only logged, and the event is not raised.
 */
using System;
using BestHTTP;
using Facebook.Unity;
using UnityEngine;

public class ED_LoadProfileImage : MonoBehaviour
{
    public delegate void ImageLoaded(Sprite sprite);

    [HideInInspector] public Texture2D ProfileTexture;
    private string userProfileURL;
    /// <summary>
    /// Subscribe before calling GetProfileImage, because the success paths invoke this without a
    /// null check.
    /// </summary>
    public event ImageLoaded OnImageLoaded;

    public void GetProfileImage(string profileURL)
    {
        // A null URL does nothing: no request is sent and no event is raised.
        if (null != profileURL)
        {
            // Stored because the Facebook path reads it later in OnInitComplete, possibly after
            // asynchronous initialization.
            userProfileURL = profileURL;

            if (userProfileURL.Contains("graph.facebook.com"))
                GetFacebookImage();
            else
            {
                ProfileTexture = new Texture2D(128, 128);

                var request = new HTTPRequest(new Uri(profileURL), ImageDownloadedMainProfile);
                // Tag carries the target texture to the callback, which reads it back with
                // req.Tag.
                request.Tag = ProfileTexture;

                request.Send();
            }
        }
    }

    private void GetFacebookImage()
    {
        ProfileTexture = new Texture2D(128, 128);

        // If the SDK is not yet initialized, the Graph call waits for the completion callback of
        // FB.Init.
        if (!FB.IsInitialized)
            FB.Init(OnInitComplete, null);
        else
            OnInitComplete();
    }

    private void OnInitComplete()
    {
        // The URL is passed as the Graph query path, and the result's Texture is used as the
        // picture.
        FB.API(userProfileURL, HttpMethod.GET, DealWithProfilePicture);
    }

    private void DealWithProfilePicture(IGraphResult result)
    {
        if (null == result.Error)
        {
            // The blank texture it replaces was never shown, and is destroyed.
            Destroy(ProfileTexture);
            ProfileTexture = result.Texture;

            OnImageLoaded(Sprite.Create(ProfileTexture,
                new Rect(0, 0, ProfileTexture.width, ProfileTexture.height), new Vector2(0.5f, 0.5f)));
        }
        else
            Debug.Log("PROBLEM GETTING FACEBOOK PROFILE PIC " + result.Error);
    }

    private void ImageDownloadedMainProfile(HTTPRequest req, HTTPResponse resp)
    {
        switch (req.State)
        {
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    var texture = req.Tag as Texture2D;

                    var isValid = false;

                    // Any response with a server header is accepted; only when it is absent must
                    // the content-type be PNG or JPEG.
                    if (resp.HasHeader("server"))
                        isValid = true;
                    else if (resp.HasHeaderWithValue("content-type", "image/png") ||
                             resp.HasHeaderWithValue("content-type", "image/jpeg"))
                        isValid = true;

                    // LoadImage resizes the 128x128 texture to the decoded image, so the sprite
                    // rect must read width and height afterwards. A body it cannot decode raises
                    // nothing.
                    if (isValid && texture.LoadImage(resp.Data))
                    {
                        OnImageLoaded(Sprite.Create(texture,
                            new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
                    }
                }
                else
                {
                    // A non-success status is logged with its code, message and body, and the
                    // placeholder texture is left as it is.
                    Debug.LogWarning(string.Format(
                        "Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                        resp.StatusCode,
                        resp.Message,
                        resp.DataAsText));
                }

                break;

            // The remaining request states only log; none of them raise OnImageLoaded.
            case HTTPRequestStates.Error:
                Debug.LogError("Request Finished with Error! " +
                               (req.Exception != null
                                   ? req.Exception.Message + "\n" + req.Exception.StackTrace
                                   : "No Exception"));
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
}
