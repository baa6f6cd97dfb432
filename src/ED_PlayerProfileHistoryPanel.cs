/*
 * Links a player-history scroller to the player profile screen: Awake gives the scroller a
 * reference to this panel, ViewPlayerHistory asks it to load, and the navigation and loading calls
 * are passed on to the profile screen and its menu bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_PlayerProfileHistoryPanel : MonoBehaviour
{
    public ED_PlayerHistoryScroller HistoryScroller;
    public ED_PlayerProfileScreen PlayerScreen;

    [Header("ICONS")]
    public Sprite UpgradedIcon;
    public Sprite PurchasedIcon;
    public Sprite SoldIcon;
    public Sprite StockIcon;
    public Sprite FoundedIcon;
    public Sprite JoinedIcon;

    public string ScreenData;

    private void Awake()
    {
        // Set in Awake so the scroller already has its panel before ViewPlayerHistory starts a
        // load.
        HistoryScroller.Screen = this;
    }

    public void ViewPlayerHistory()
    {
        HistoryScroller.Load();
    }

    public void GoToScreen(ScreenName screen)
    {
        PlayerScreen.GoToScreen(screen, true);
    }

    public void StartLoading()
    {
        PlayerScreen.MainMenuBar.StartLoading();
    }
    public void EndLoading()
    {
        PlayerScreen.MainMenuBar.EndLoading();
    }

}
