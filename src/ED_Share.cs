/*
 * Posts a feed share through the Facebook SDK. shareImage starts a coroutine that waits for the
 * end of the frame and initializes the SDK first when needed. It then calls FeedShare with a fixed
 * link, title, caption, description and picture. FeedCallback clears isProcessing whatever the
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class ED_Share : MonoBehaviour
{
    bool isProcessing = false;

    public void shareImage()
    {
        // The isProcessing guard keeps a second tap from starting another share coroutine while
        // one is under way; the share's callback clears it.
        if (!isProcessing)
            StartCoroutine(ShareScreenshot());
    }

    IEnumerator ShareScreenshot()
    {
        isProcessing = true;

        yield return new WaitForEndOfFrame();

        if (!FB.IsInitialized)
        {
            // In this case Share runs from the init callback.
            FB.Init(OnInitComplete);
        }
        else
            Share();
    }

    void OnInitComplete()
    {
        Share();
    }

    void FeedCallback(IShareResult result)
    {
        isProcessing = false;
        Debug.Log("DONE");
    }

    void Share()
    {
        FB.FeedShare(string.Empty,
                           new Uri("https://game.example"),
                           "Greed City",
                           "This is a caption",
                           "This is a description",
                           new Uri("https://assets.example/achievements/1000Checkins.png"),
                           string.Empty,
                           FeedCallback);
    }
}
