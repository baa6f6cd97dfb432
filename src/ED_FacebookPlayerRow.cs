/*
 * Loads a player's profile picture from ProfileURL through the Facebook SDK Graph API,
 * initializing the SDK first when needed. A blank 128x128 texture stands in while loading, and
 * ProfileTextureLoaded becomes true only on success.
 */
using Facebook.Unity;
using UnityEngine;

public class ED_FacebookPlayerRow : ED_CellPlayerRow
{
	public void GetFacebookImage()
	{
		ProfileTextureLoaded = false;

		ProfileTexture = new Texture2D(128, 128);

		if (!FB.IsInitialized)
			FB.Init(() => OnInitComplete());
		else
			OnInitComplete();
	}

	void OnInitComplete()
	{
		FB.API(ProfileURL, HttpMethod.GET, DealWithProfilePicture);
	}

	void DealWithProfilePicture(IGraphResult result)
	{
		if (result.Error == null)
		{
			// The blank texture it replaces is destroyed.
			Object.Destroy(ProfileTexture);
			ProfileTexture = result.Texture;
			ProfileTextureLoaded = true;
		}
		else {
			// On error the blank texture stays in place and the loaded flag stays false.
			Debug.Log("PROBLEM GETTING FACEBOOK PROFILE PIC " + result.Error);
		}
	}

	public Texture2D ProfileTexture { get; set; }
	public bool ProfileTextureLoaded { get; set; }
	public string ProfileURL { get; set; }
}
