/*
 * Sends a check-in for the business chosen in ED_GreedCityManager and shows the returned rewards
 * and customer list in a long scrolling list. Start either replays results already held in
 * ED_GreedCityManager.ScreenData or calls CheckIn, whose response arrives in OnRequestFinished. A
 * successful response is stored on ScreenData and passed to LoadData, which builds header, reward
 * and player rows and reloads the list once at the end. Reward icons and profile pictures are
 * fetched after their rows exist.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using FullSerializer;
using Newtonsoft.Json;

/// <summary>
/// Request body for the check-in call, serialized to JSON by CheckIn.
/// </summary>
public class CheckinPostV2
{
	public int PlaceId { get; set; }
	public string NonceKey { get; set; }
}

public class ED_CheckInToBusinessScreen : ED_LongListScreen
{
	public Text BusinessName;
	public Text PointsReceived;
	
	[Header("PREFABS")]
	public ED_CellView HeaderPrefab;
	public ED_CellView RowPrefab;
	public ED_CellView PlayerRowPrefab;

	[Header("SFX")] 
	[SerializeField] private AudioClip checkinSFX;
	[SerializeField] private AudioClip tapSFX;
	
	
	/// <summary>
	/// Found in Awake, so the object needs an AudioSource before Start plays the tap sound.
	/// </summary>
	private AudioSource audio;

	protected override void Awake()
	{
		base.Awake();
		audio = GetComponent<AudioSource>();
	}

	protected override void Start()
	{
		base.Start();
		// A fresh ScreenStack records which business these results belong to, and the success path
		// later stores the response text in its Data.
		ScreenData = new ScreenStack();
		ScreenData.Screen = ScreenName.CheckinResults;
		ScreenData.SelectedBusiness.Id = ED_GreedCityManager.SelectedBusiness.Id;
		ScreenData.SelectedBusiness.Name = ED_GreedCityManager.SelectedBusiness.Name;

		// Saved results are shown without a new request; otherwise the check-in is sent and the
		// loading indicator runs until OnRequestFinished.
		if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
		{
			LoadData(ED_GreedCityManager.ScreenData);
		}
		else
		{
			CheckIn();
			audio.PlayOneShot(tapSFX);
			TopMenuBar.StartLoading();
		}
		
		BusinessName.text = ED_GreedCityManager.SelectedBusiness.Name;
		ED_GreedCityManager.RefreshHomeScreen = true;
		
		Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen("CheckIns", "Checkin Results");
	}

	public void CheckIn()
	{
		CheckinPostV2 checkinPost = new CheckinPostV2();
		checkinPost.PlaceId = ED_GreedCityManager.SelectedBusiness.Id;
		checkinPost.NonceKey = GetKey();
		HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Checkin/"), HTTPMethods.Post,
			OnRequestFinished);
		ED_Helper.HttpInfoAuthorized(request, 3, JsonConvert.SerializeObject(checkinPost));
	}

	/// <summary>
	/// Returns the stored nonce string, or a fixed fallback value when nothing has been stored.
	/// </summary>
	private string GetKey()
	{
		string key = PlayerPrefs.GetString("GGG", null);
		if (!string.IsNullOrEmpty(key))
		{
			return key;
		}
		return Guid.Empty.ToString();
	}

	/// <summary>
	/// Loading ends for every outcome, including a null response; only success fills the list, a
	/// 406 shows the server's text, and other statuses show nothing.
	/// </summary>
	private void OnRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
	{
		FinishedLoading();
		TopMenuBar.EndLoading();
		if (response != null)
		{
			if (response.IsSuccess)
			{
				audio.PlayOneShot(checkinSFX);
				ED_GreedCityManager.CheckinBusinessId = ScreenData.SelectedBusiness.Id;
				ScreenData.Data = response.DataAsText;
				LoadData(response.DataAsText);
			}
			else if (response.StatusCode == 406)
			{
				ED_Helper.ShowMessageBox("unable to check-in", response.DataAsText, "Ok");
			}
		}
	}

	/// <summary>
	/// Parses a check-in result and appends rows to list; an empty string adds nothing.
	/// </summary>
	private void LoadData(string data)
	{
		if (string.IsNullOrEmpty(data)) return;
		
		var checkinResults = JsonConvert.DeserializeObject<CheckinResultsScreen>(data);
		
		PointsReceived.text = string.Format("+{0}", new object[]{checkinResults.CreditsReceived});
		
		Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventEarnVirtualCurrency, "CheckinToBusiness", checkinResults.CreditsReceived);
		
		// The rewards header appears only when there is at least one reward row, while the
		// customers header is always added.
		if (checkinResults.ResultItems.Count > 0)
		{
			var headerResultItem = new ED_CheckinResultsHeaderItem();
			headerResultItem.Description = "Rewards & Info";
			headerResultItem.HeaderTypeDescription = "credits";
			headerResultItem.Prefab = HeaderPrefab;
			list.AddRow(headerResultItem);
		}
		
		for (int i = 0; i < checkinResults.ResultItems.Count; i++)
		{
			var rowResultItem = new ED_CheckinResultsRowItem();
			rowResultItem.Description = checkinResults.ResultItems[i].Message;
			rowResultItem.Credits = string.Format("+{0}", new object[]{checkinResults.ResultItems[i].BonusCredits});
			rowResultItem.Prefab = RowPrefab;

			Debug.Log("Icon: " + checkinResults.ResultItems[i].Icon);
			if (checkinResults.ResultItems[i].Icon != null)
			{
				// A placeholder texture is created before the download and handed over as the
				// request Tag, so the shared ImageDownloaded callback receives the texture
				// belonging to this row.
				rowResultItem.IconTexture = new Texture2D(125, 125);
				HTTPRequest request = new HTTPRequest(new Uri(checkinResults.ResultItems[i].Icon),
					ED_Helper.ImageDownloaded);
				request.Tag = rowResultItem.IconTexture;
				request.Send();
			}

			list.AddRow(rowResultItem);
		}
		
		var headerPlayerItem = new ED_CheckinResultsHeaderItem();
		headerPlayerItem.Description = "Top 10 Customers";
		headerPlayerItem.HeaderTypeDescription = "check-ins";
		headerPlayerItem.Prefab = HeaderPrefab;
		list.AddRow(headerPlayerItem);
		
		for (int i = 0; i < checkinResults.Recent.Count; i++)
		{
			var rowPlayerItem = new ED_CheckinResultsPlayerItem();
			rowPlayerItem.UserId = checkinResults.Recent[i].Id;
			rowPlayerItem.Alias = checkinResults.Recent[i].Alias;
			rowPlayerItem.LastCheckin = string.Format("checked in here {0}", ED_RelativeTimeConverter.GetLocalRelativeTime(checkinResults.Recent[i].DateTime));
			rowPlayerItem.TotalCheckIns = checkinResults.Recent[i].TotalCheckins;
			// Only the first entry in Recent is marked VIP.
			rowPlayerItem.isVIP = (i == 0);
			rowPlayerItem.Prefab = PlayerRowPrefab;
			rowPlayerItem.ProfileURL = checkinResults.Recent[i].Thumbnail;
			rowPlayerItem.ScreenData = ScreenData;
			if (rowPlayerItem.ProfileURL != null )
			{
				// Facebook Graph URLs go through the row's own GetFacebookImage; other URLs use
				// the same placeholder-and-Tag download as the icons.
				if (rowPlayerItem.ProfileURL.Contains("graph.facebook.com"))
					rowPlayerItem.GetFacebookImage();
				else
				{
					rowPlayerItem.ProfileTexture = new Texture2D(128, 128);
					HTTPRequest request = new HTTPRequest(new Uri(rowPlayerItem.ProfileURL), ED_Helper.ImageDownloaded);
					request.Tag = rowPlayerItem.ProfileTexture;
					request.Send();
				}
			}

			list.AddRow(rowPlayerItem);
		}
		list.ReloadScroller();
	}
}
