/*
 * Lists the players linked to the selected player: those they follow, those following them, or
 * their friends. The list type comes from the "PlayersType" entry in ED_GreedCityManager.Params.
 * Awake first links the scroller back to this screen. Start records the screen, params and
 * selected player in a new ScreenStack, sets the scroller's type, picks the header, description
 * and analytics screen for that type, and loads the scroller. GoToScreen saves the scroller's data
 * when the navigation stack is kept.
 */
using System;
using Firebase.Analytics;
using UnityEngine;
//----------------------------------------------------------------------------
public class ED_PlayersScreen: ED_ScreenV2
{
    public ED_PlayersScroller Scroller;
    public UnityEngine.UI.Text Header;
    public UnityEngine.UI.Text Description;

    /*================================================================================================*/
    protected override void Awake()
    {
        base.Awake();
        Scroller.Screen = this;
    }

    /*================================================================================================*/
    protected override void Start()
    {
        base.Start();

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.PlayerProfilePlayers;
        ScreenData.Params = ED_GreedCityManager.Params;

        // This copy happens before the fallback below. An empty alias therefore stays in
        // ScreenData and in the header, and only the manager's SelectedPlayer gets the demo alias
        // and id 3.
        ScreenData.SelectedPlayer.Id = ED_GreedCityManager.SelectedPlayer.Id;
        ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.SelectedPlayer.Alias;

        if (string.IsNullOrEmpty(ED_GreedCityManager.SelectedPlayer.Alias))
        {
            ED_GreedCityManager.SelectedPlayer.Alias = "DemoPlayer001";
            ED_GreedCityManager.SelectedPlayer.Id = 3;
        }

        var playersType = ED_GreedCityManager.Params["PlayersType"];
        // Convert.ToInt16 accepts either a number or a numeric string, for example "2" or 2 both
        // give 2, and the result is cast to the enum.
        var type = (ED_PlayerScreenType)Convert.ToInt16(playersType);
        // The type is given to the scroller before Load so it fetches the matching list.
        Scroller.PlayersScreenType = type;
        switch (type)
        {
            case ED_PlayerScreenType.Following:
                UpdateScreen(ScreenData.SelectedPlayer.Alias, "is following");
                FirebaseAnalytics.SetCurrentScreen("Player", "Following");
                break;
            case ED_PlayerScreenType.Followers:
                UpdateScreen(ScreenData.SelectedPlayer.Alias, "is followed by");
                FirebaseAnalytics.SetCurrentScreen("Player", "Followers");
                break;
            case ED_PlayerScreenType.Friends:
                UpdateScreen(ScreenData.SelectedPlayer.Alias, "is friends with");
                FirebaseAnalytics.SetCurrentScreen("Player", "Friends");
                break;
            // A value outside the three cases leaves the texts and analytics screen unchanged, but
            // the scroller still loads.
            default:
                break;
        } 
        
        Scroller.Load();
    }

    private void UpdateScreen(string header, string description)
    {
        Header.text = header;
        Description.text = description;
    }

    /*================================================================================================*/
    public override void GoToScreen(ScreenName screen, bool keepStack = true)
    {
        // Scroller data is saved only when this screen remains on the stack.
        if (keepStack)
            Scroller.SaveData();

        base.GoToScreen(screen, keepStack);
    }   
}
