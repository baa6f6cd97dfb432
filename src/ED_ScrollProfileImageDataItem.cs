using System;
using UnityEngine;
using BestHTTP;
using Facebook.Unity;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// Row data that can carry a profile picture. Graph API URLs load through the Facebook SDK and any
/// other URL loads by plain HTTP into ProfileTexture.
/// </summary>
public class ED_ScrollProfileImageDataItem : ED_ScrollCellDataItem {

    [JsonIgnore]
    public Texture2D ProfileTexture { get; set; }

    [JsonIgnore]
    public ED_Screen Screen { get; set; }
    
    public string ProfileURL { get; set; }

    public bool ProfileTextureLoaded { get; set; }

    public override void RefreshProfilePic()
    {
        // A row with no URL keeps whatever texture it already has.
        if (ProfileURL == null)
            return;

        if (ProfileURL.Contains("graph.facebook.com"))
            GetFacebookImage();
        else
        {
            // The HTTP path hands ProfileTexture to ED_Helper.ImageDownloaded through Tag, and
            // this method never sets ProfileTextureLoaded itself. A refresh loads into the texture
            // the row already has, so no texture is left behind.
            if (ProfileTexture == null)
                ProfileTexture = new Texture2D(128, 128);
            HTTPRequest request = new HTTPRequest(new Uri(ProfileURL), ED_Helper.ImageDownloaded);
            request.Tag = ProfileTexture;
            request.Send();
        }
    }

    public void GetFacebookImage()
    {
        ProfileTextureLoaded = false;
        if (ProfileTexture == null)
            ProfileTexture = new Texture2D(128, 128);
        // FB.API can be called only after FB.Init completes, so the call waits for the init
        // callback when needed.
        if (!FB.IsInitialized)
        {
            FB.Init(OnInitComplete);
        }
        else
        {
            OnInitComplete();
        }
    }

    private void OnInitComplete()
    {
        FB.API(this.ProfileURL, HttpMethod.GET, DealWithProfilePicture);
    }

    void DealWithProfilePicture(IGraphResult result)
    {
        // On error the texture the row had stays and ProfileTextureLoaded remains false. The
        // result replaces it, and the replaced texture is destroyed.
        if (result.Error == null)
        {
            UnityEngine.Object.Destroy(ProfileTexture);
            ProfileTexture = result.Texture;
            ProfileTextureLoaded = true;
        }
    }

}
