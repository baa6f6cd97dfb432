/*
 * Searches either players or businesses, using a drop-down where id 1 means players and id 2 means
 * businesses. Start hides both scrollers and wires the drop-down. Arriving from QuickBusinesses
 * with no saved data switches the search to businesses. If saved data exists, Start restores the
 * type and search text, reloads that scroller and clears ED_GreedCityManager.ScreenData.
 * SearchButton stores the term and type, then refreshes the matching scroller.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class ED_SearchScreen : ED_ScreenV2
{
	enum SelectedType { Player, Business }

	public Text Search;
	public Text Status;
	public Text Placeholder;
	public InputField Input;
	public ED_SearchScroller PlayerScroller;
	public ED_SearchBusinessScroller BusinessScroller;
	public ED_DropDownList SearchDropDown;

	private SelectedType selectedType;

	protected override void Awake()
	{
		base.Awake();
		// Status starts hidden and empty, and is hidden again each time the search type changes.
		Status.text = string.Empty;
		Status.enabled = false;
	}

	protected override void Start()
	{
		base.Start();
		ScreenData = new ScreenStack();
		ScreenData.Screen = ScreenName.Search;
		PlayerScroller.Screen = this;
		BusinessScroller.Screen = this;

		PlayerScroller.gameObject.SetActive(false);
		BusinessScroller.gameObject.SetActive(false);

		FirebaseAnalytics.SetCurrentScreen("Search", "Search Screen");

		SearchDropDown.AddItem("PLAYERS", 1);
		SearchDropDown.AddItem("BUSINESSES", 2);
		SearchDropDown.UpdateName("PLAYERS");
		SearchDropDown.ItemClicked += new ED_DropDownList.ItemClickedHandler(SearchDropDown_ItemClicked);

		EndLoading();

		// Search for business they were interested in market -> quick drop
		if(string.IsNullOrEmpty(ED_GreedCityManager.ScreenData) && ED_GreedCityManager.PreviousScreen == ScreenName.QuickBusinesses)
		{
			// lastId starts at 1, so id 2 passes the repeat check and switches to businesses.
			SearchDropDown_ItemClicked(2, "Business");
		}

		if(!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
		{
			var savedType = ED_GreedCityManager.GetScreenSettings("SelectedType");
			Input.text = ED_GreedCityManager.GetScreenSettings("SearchName");
			if(savedType == "Player")
			{
				// lastId is still 1 here, so this call returns at once; selectedType is already
				// Player, the enum's default.
				SearchDropDown_ItemClicked(1, "Player");
				PlayerScroller.gameObject.SetActive(true);
				PlayerScroller.SearchField = Search.text;
				PlayerScroller.Load();
			}
			
			if(savedType == "Business")
			{
				SearchDropDown_ItemClicked(2, "Business");
				Input.text = ED_GreedCityManager.GetScreenSettings("SearchName");
				BusinessScroller.gameObject.SetActive(true);
				BusinessScroller.SearchField = Search.text;
				BusinessScroller.Load();
			}
			ED_GreedCityManager.ScreenData = null;
		}
	}

	/// <summary>
	/// Starts at 1 to match the PLAYERS name set in Start, so choosing players first does nothing.
	/// </summary>
	private int lastId = 1;

	private void SearchDropDown_ItemClicked(int id, string name)
	{
		if(lastId == id)
			return;

		lastId = id;

		// Switching type clears the typed text and hides both result lists until the next search.
		Input.text = string.Empty;
		SearchDropDown.UpdateName(name);
		Status.enabled = false;
		PlayerScroller.gameObject.SetActive(false);
		BusinessScroller.gameObject.SetActive(false);
		
		switch(id)
		{
			case 1:
				Status.text = string.Empty;
				Placeholder.text = "Username";
				selectedType = SelectedType.Player;
				break;
			case 2:
				Status.text = string.Empty;
				Placeholder.text = "Business Name";
				selectedType = SelectedType.Business;
				break;
		}
	}

	public void SearchButton()
	{
		// The term is stored before the empty check, so an empty search is also remembered.
		ED_GreedCityManager.AddScreenSetting("SearchName", Search.text);
		if(string.IsNullOrEmpty(Search.text))
			return;
		
		StartLoading();

		switch(selectedType)
		{
			case SelectedType.Player:
				// nameof gives "Player" and "Business", the same strings Start compares against
				// when restoring.
				ED_GreedCityManager.AddScreenSetting("SelectedType", nameof(SelectedType.Player));
				PlayerScroller.gameObject.SetActive(true);
				PlayerScroller.SearchField = Search.text;
				PlayerScroller.RefreshLeaderboard();
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSearch, FirebaseAnalytics.ParameterSearchTerm, $"Player: {Search.text}");
				break;
			case SelectedType.Business:
				ED_GreedCityManager.AddScreenSetting("SelectedType", nameof(SelectedType.Business));
				BusinessScroller.gameObject.SetActive(true);
				BusinessScroller.SearchField = Search.text;
				BusinessScroller.RefreshLeaderboard();
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSearch, FirebaseAnalytics.ParameterSearchTerm, $"Business: {Search.text}");
				break;
		}
	}

	public override void GoToScreen(ScreenName screen, bool keepStack = true)
	{
		if(keepStack)
		{
			// Only the scroller for the current type saves its data before the base call changes
			// screen.
			switch(selectedType)
			{
				case SelectedType.Player:
					PlayerScroller.SaveData();
					break;
				case SelectedType.Business:
					BusinessScroller.SaveData();
					break;
			}
		}
		
		base.GoToScreen(screen, keepStack);
	}
}
