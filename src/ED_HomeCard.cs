/*
 * Displays one home-screen card with a header, a description, three text lines and an icon, and
 * reacts to taps on it. While the icon loads, Update spins it about its Y axis. LoadImage either
 * takes a sprite from HomeScreen or starts a BestHTTP download. The download callback builds a
 * sprite and calls FinishedLoadingImage, which stops the spin and resets the icon. OnClick may
 * claim the card through HomeScreen before going to the store or opening the card's URL, and
 * UpdateText hides text elements that are empty.
 */
using BestHTTP;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_HomeCard : ED_HomeCardBase {
    /// <summary>
    /// Starts true so the icon spins from the first frame; only FinishedLoadingImage clears it, so
    /// a failed download leaves the icon spinning.
    /// </summary>
    private bool isLoading = true;
    public Text Header;
    public Text Description;
    public Text Line1;
    public Text Line2;
    public Text Line3;
    public Image Image;
    [HideInInspector]
    public int Id;
    [HideInInspector]
    public int TypeId;
    [HideInInspector]
    public string URL;
    public Button Button;

    [HideInInspector]
    public int Diamonds;
    [HideInInspector]
    public int Credits;

    /// <summary>
    /// Accumulated Y angle in degrees, only advanced while loading and never wrapped.
    /// </summary>
    private float elapsedTime = 0f;

    public void OnClick()
    {
        // A TypeId 3 card is claimed and then still falls through to the URL handling below, so
        // one with a URL does both.
        if (TypeId == 3)
        {
            Claim claim = new Claim();
            claim.Id = Id;
            claim.TypeId = TypeId;

            HomeScreen.ClaimCardItem(claim, this);
        }

        // "Store" is a reserved URL value that switches screens instead of opening a browser; a
        // null or empty URL does nothing.
        if (URL == "Store")
        {
            HomeScreen.GoToStoreScreen();
        }
        else
        {
            if(!string.IsNullOrEmpty(URL))
                Application.OpenURL(URL);
        }

        
    }

    void Update()
    {
        if (isLoading)
        {
           
            // 150 degrees per second; at 60 fps each frame adds about 2.5 degrees, a full turn
            // every 2.4 seconds.
            elapsedTime += Time.deltaTime * 150; 
            Image.rectTransform.rotation = Quaternion.Euler(0, elapsedTime, 0);
        }

    }

   

    /// <summary>
    /// Call after the texts are set: each text object is shown only when its text is non-empty, and
    /// Line3's Animator runs only for TypeId 3, which needs an Animator on Line3.
    /// </summary>
    public void UpdateText()
    {
        this.Header.gameObject.SetActive(!string.IsNullOrEmpty(Header.text));
        this.Description.gameObject.SetActive(!string.IsNullOrEmpty(Description.text));
        this.Line1.gameObject.SetActive(!string.IsNullOrEmpty(Line1.text));
        this.Line2.gameObject.SetActive(!string.IsNullOrEmpty(Line2.text));
        this.Line3.gameObject.SetActive(!string.IsNullOrEmpty(Line3.text));

        if(TypeId == 3)
            this.Line3.GetComponent<Animator>().enabled = true;
        else
            this.Line3.GetComponent<Animator>().enabled = false;


    }

    void FinishedLoadingImage()
    {
        isLoading = false;
        // Undoes the rotation left by Update and sets opaque white so the sprite shows untinted.
        Image.rectTransform.rotation = Quaternion.Euler(0, 0, 0);
        Image.color = new Color(1, 1, 1, 1);
    }

    public void LoadImage(string imageName)
    {
        bool loaded = false;
       
        // This name is served from HomeScreen.DiamondsIcon with no request; any other name is
        // appended to a fixed base address and fetched.
        if (imageName == "DiamondHiRes")
        {
            Image.sprite = HomeScreen.DiamondsIcon;
            loaded = true;
            FinishedLoadingImage();
        }

        if (!loaded)
        {

            string url = string.Format("{0}{1}", "https://assets.example/home-icons/", imageName);
            // Send returns at once; ImageDownloaded runs later as the callback, and the icon keeps
            // spinning until then.
            var request = new HTTPRequest(new System.Uri(url), ImageDownloaded);
            request.Send();
        }
    }

    void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        switch (req.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    // Texture2D.LoadImage resizes the texture to the decoded image, so the 256x256
                    // start size is replaced and the sprite rect uses the real width and height,
                    // with a centred pivot.
                    Texture2D tex = new Texture2D(256, 256);
                    tex.LoadImage(resp.Data);
                    Image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

                    FinishedLoadingImage();
                }
                else
                {
                    // A non-success status is only logged; FinishedLoadingImage is not called, so
                    // the spin continues.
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
