/*
 * Shows one business leaderboard whose kind comes from the shared ED_GreedCityManager.Params.
 * Start copies those params into a fresh ScreenStack and reads the "LeaderboardType" entry. It
 * maps that entry to a header, a description, an analytics screen and a leaderboard id, then asks
 * the scroller to load. Leaving the screen while keeping the stack makes the scroller save its
 * data first.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class ED_BusinessLeaderboardV2 : ED_ScreenV2
{
	public ED_BusinessLeaderboardScroller Scroller;
	public Text Header;
	public Text Description;

	protected override void Awake ()
	{
		base.Awake ();
		// Awake runs before Start, so the scroller has its owner before Load is called below.
		Scroller.Screen = this;
	}

	protected override void Start ()
	{
		base.Start ();
		ScreenData = new ScreenStack();
		ScreenData.Screen = ScreenName.BusinessLeaderboard;
		ScreenData.Params = ED_GreedCityManager.Params;
		string strType = ED_GreedCityManager.Params["LeaderboardType"];
		// Convert.ToInt16 throws on non-numeric text or values outside -32768 to 32767; the number
		// is then cast to the enum without a range check.
		HomeBusinessMenuItem type = (HomeBusinessMenuItem)System.Convert.ToInt16(strType);
		SetupScreen(type);
		Scroller.Load();
	}

	private void SetupScreen(HomeBusinessMenuItem screenType)
	{
		// Types without a case leave the header, description and leaderboard id at whatever values
		// they already had.
		switch(screenType)
		{
			case HomeBusinessMenuItem.TopAvailableBusiness:
				FirebaseAnalytics.SetCurrentScreen("Market", "TopAvailableBusiness");
				UpdateScreen(0, "TOP AVAILABLE BUSINESSES", "the worlds top businesses available for sale, ranked by Total Price");
				break;
			case HomeBusinessMenuItem.WithinMyPriceRange:
				FirebaseAnalytics.SetCurrentScreen("Market", "WithinMyPriceRange");
				UpdateScreen(1, "WITHIN MY PRICE RANGE", "top businesses I can afford, ranked by Total Price");
				break;
			case HomeBusinessMenuItem.BusinessesIFounded:
				FirebaseAnalytics.SetCurrentScreen("Market", "BusinessesIFounded");
				UpdateScreen(2, "BUSINESSES I FOUNDED", "list of all businesses I founded, ranked by Total Price");
				break;
			case HomeBusinessMenuItem.BusinessesIFollow:
				FirebaseAnalytics.SetCurrentScreen("Market", "BusinessesIFollow");
				UpdateScreen(3, "BUSINESSES I FOLLOW", "list of all businesses I follow, ranked by Total Price");
				break;
			case HomeBusinessMenuItem.NewOnTheMarket:
				FirebaseAnalytics.SetCurrentScreen("Market", "NewOnTheMarket");
				UpdateScreen(4, "NEW ON THE MARKET", "the worlds top businesses available for sale, ranked by Date since they became available for purchase");
				break;
			case HomeBusinessMenuItem.BargainBin:
				FirebaseAnalytics.SetCurrentScreen("Market", "BargainBin");
				UpdateScreen(5, "BARGAIN BIN", "some of the best deals around, only showing businesses without stock and that you can afford, order by Total Price & Number of Check-Ins in descending order");
				break;
			case HomeBusinessMenuItem.TopBusinesses:
				FirebaseAnalytics.SetCurrentScreen("Leaderboard", "TopBusinesses");
				UpdateScreen(6, "TOP BUSINESSES", "the worlds top businesses ranked by Total Value");
				break;
			case HomeBusinessMenuItem.BusinessesByNumCustomers:
				FirebaseAnalytics.SetCurrentScreen("Leaderboard", "BusinessesByNumCustomers");
				UpdateScreen(7, "BUSINESSES BY #CUSTOMERS", "top businesses ranked by number of unique customers that have checked-in within the last 6 weeks");
				break;
			case HomeBusinessMenuItem.RecentlyAddedBusinesses:
				FirebaseAnalytics.SetCurrentScreen("Leaderboard", "RecentlyAddedBusinesses");
				UpdateScreen(8, "RECENTLY ADDED BUSINESSES", "the latest businesses added to Greed City, ranked by most recently added");
				break;
			case HomeBusinessMenuItem.Recommended:
				FirebaseAnalytics.SetCurrentScreen("Market", "Recommended");
				// The id jumps to 12 here; ids 9 to 11 are not used by this screen.
				UpdateScreen(12, "RECOMMENDED", "businesses recommended for you based on recent activity");
				break;
		}
	}

	private void UpdateScreen(int leaderboardId, string header, string description)
	{
		// Start calls Scroller.Load only after SetupScreen, so the id is already set when loading
		// begins.
		Scroller.BusinessLeaderboardId = leaderboardId;
		Header.text = header;
		Description.text = description;
	}

	public override void GoToScreen(ScreenName screen, bool keepStack = true)
	{
		// Scroller state is saved only when keepStack is true, and before the base call performs
		// the screen change.
		if(keepStack)
			Scroller.SaveData();
		
		base.GoToScreen(screen, keepStack);
	}
}
