/*
 * Business market menu that, on Start, creates its own screen-stack entry for the quick businesses
 * screen and fills every label with localized MARKET text. GoTo records the chosen leaderboard
 * type in that entry's parameters and then opens the business leaderboard, while GoToSearchScreen
 * opens search.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_HomeBusiness : ED_Screen
{
    public Text Header;
    public Text Description;
    public Text TopAvailableBusinesses;
    public Text WithinMyPriceRange;
    public Text BusinessesIFounded;
    public Text BusinessesIFollow;
    public Text NewOnTheMarket;
    public Text BargainBin;

    #region Initialize
    protected override void Start ()
    {
        base.Start();

        // This entry is created after base.Start, so the parameters that GoTo adds go into this
        // new entry.
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.QuickBusinesses;

        Translate();
    }

    private void Translate()
    {
        Header.text = Language.Get("BUSINESSES", "MARKET");
        Description.text = Language.Get("FindABusinessToPurchase", "MARKET");
        TopAvailableBusinesses.text = Language.Get("TopAvailableBusinesses", "MARKET");
        WithinMyPriceRange.text = Language.Get("WithinMyPriceRange", "MARKET");
        BusinessesIFounded.text = Language.Get("BusinessesIFounded", "MARKET");
        BusinessesIFollow.text = Language.Get("BusinessesIFollow", "MARKET");
        NewOnTheMarket.text = Language.Get("NewOnTheMarket", "MARKET");
        BargainBin.text = Language.Get("BargainBin", "MARKET");
    }
    #endregion

    public void GoTo(int selectedItem)
    {
        // The index is stored as text, so 2 becomes "2".
        ScreenData.Params.Add("LeaderboardType",selectedItem.ToString());
        GoToScreen(ScreenName.BusinessLeaderboard, true);
    }

    public void GoToSearchScreen()
    {
        GoToScreen(ScreenName.Search, true);
    }
}
