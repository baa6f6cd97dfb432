/*
 * Lets the player choose a leaderboard in either a global or a local panel, switching between them
 * by swipe or by the panel methods. The local panel asks the server once for the country and state
 * lists and the default selection, and fills the two dropdowns from them. Picking a country resets
 * the state to national and fetches that country's states. The whole selection lives in Data,
 * which GoTo and GoToLocal serialize into ScreenData.Data before leaving, and which Start reads
 * back from ED_GreedCityManager.ScreenData on return. Both dropdowns share one list scroller;
 * DropDownListClicked tells their items apart by TypeId 1 (country) or 2 (state).
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Facebook.Unity;
using Firebase.Analytics;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shape of the answer from API/LeaderboardLocal/: the countries, the states and the ids the server
/// selects first.
/// </summary>
public class LocalLeaderboardMenu
{    
    public List<CountryItem> Countries { get; set; }
    public int CountrySelectedId { get; set; }
    public List<StateProvinceItem> States { get; set; }
    public int StateSelectedId { get; set; }

    /// <summary>
    /// Both lists start empty, so a menu whose JSON leaves them out can still be iterated.
    /// </summary>
    public LocalLeaderboardMenu()
    {
        Countries = new List<CountryItem>();
        States = new List<StateProvinceItem>();
    }
}

public class CountryItem
{
    public int CountryId { get; set; }
    public string Name { get; set; }

}

public class StateProvinceItem
{
    public int StateId { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// Parameterless constructor, so the state list in LookupState can be deserialized.
    /// </summary>
    public StateProvinceItem()
    {

    }

    public StateProvinceItem(int Id, string name)
    {
        StateId = Id;
        Name = name;
    }
}

/// <summary>
/// Everything the screen needs to restore its selection; the dropdown items are saved too, so a
/// restored screen needs no request to fill them.
/// </summary>
public class ED_LeaderboardHomeScreenSaveData
{
    public bool isLocalSelected { get; set; }
    public int SelectedCountryId { get; set; }
    public int SelectedStateId { get; set; }
    public List<ED_DropDownListItemModel> ListCountries { get; set; }
    public List<ED_DropDownListItemModel> ListStates { get; set; }
}

public class ED_LeaderboardsHomeScreen : ED_ScreenV2
{
    public Text Header;
    public Text RichList;
    public Text HallOfFame;
    public Text TopBusinesses;
    public Text BusinessByNumCustomers;
    public Text RecentlyAddedBusinesses;
    public Text TopCountriesByNumBusinesses;

    /// <summary>
    /// Taken from the same GameObject in Start; it swaps the shown panel.
    /// </summary>
    private ED_MainMenuController MainMenuController;

    [Header("DROPDOWNS")]
    public Text CountryDropdownText;
    public Text StateDropdownText;            
    public Button CountryButton;
    public Button StateButton;
    public GameObject CountryArrow;
    public GameObject StateArrow;
    
    /// <summary>
    /// One scroller serves both dropdowns; it is filled with either Data.ListCountries or
    /// Data.ListStates when opened.
    /// </summary>
    public ED_DropdownListScroller CountryDropdownScroller;
    public Transform DropDownList;

    /// <summary>
    /// Replaced as a whole when Start restores saved screen data.
    /// </summary>
    ED_LeaderboardHomeScreenSaveData Data = new ED_LeaderboardHomeScreenSaveData();
        
    public ED_MenuPanel LocalMenuPanel;
    public ED_MenuPanel GloabllMenuPanel;

    public Text GlobalHeader;
    public Text LocalHeader;

    public Image GlobalHighlight;
    public Image LocalHightlight;
    public Color HighlightedColor;
    public Color NotHighlightedColor;



    /// <summary>
    /// The lists are created before the restore, so a fresh screen has empty lists and
    /// LoadLocalLeaderboards fetches them on first use.
    /// </summary>
    protected override void Start()
    {        
        base.Start();
        // Fresh stack for this screen; GoTo and GoToLocal add the leaderboard parameters and the
        // serialized Data to it.
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.LeaderboardsMain;

        FirebaseAnalytics.SetCurrentScreen("Leaderboards", "Selection Screen");

        MainMenuController = GetComponent<ED_MainMenuController>();

        Data.ListCountries = new List<ED_DropDownListItemModel>();
        Data.ListStates = new List<ED_DropDownListItemModel>();
        
        Translate();
        EndLoading();
        DropDownList.gameObject.SetActive(false);
        if (ED_GreedCityManager.ScreenData != null)
        {
            // The saved JSON supplies the lists as well, so ListCountries is not empty and
            // LoadLocalLeaderboards will not ask the server again.
            Data = JsonConvert.DeserializeObject<ED_LeaderboardHomeScreenSaveData>(ED_GreedCityManager.ScreenData);

            var SelectedCountry = Data.ListCountries.Find(x => x.Id == Data.SelectedCountryId);

            if (CountryDropdownText != null && SelectedCountry != null)
                CountryDropdownText.text = SelectedCountry.Name;

            var SelectedState = Data.ListStates.Find(x => x.Id == Data.SelectedStateId);

            if (StateDropdownText != null && SelectedState != null)
                StateDropdownText.text = SelectedState.Name;

            // Only a saved local choice changes the panel here.
            if (Data.isLocalSelected)            
                MainMenuController.ChangeMenu(LocalMenuPanel);            

            // The headers and underline follow the saved mode: local saved gives false, global
            // saved gives true.
            SetGlobalHighlight(!Data.isLocalSelected);
        }
    }

    /// <summary>
    /// Passed false while a list request runs, so no choice can be made from half-filled lists, and
    /// true when it answers.
    /// </summary>
    private void EnableDropdowns(bool finishedLoading)
    {
        CountryButton.interactable = finishedLoading;
        StateButton.interactable = finishedLoading;
        CountryArrow.SetActive(finishedLoading);
        StateArrow.SetActive(finishedLoading);
    }

    public override void Update()
    {
        base.Update();

        // Left and right swipes both toggle the mode: local goes to global and global goes to
        // local.
        if (ED_GreedCityManager.Instance.IsSwiping(SwipeDirection.Right))
        {
            if (Data.isLocalSelected)
                WorldLeaderboards();
            else
                LoadLocalLeaderboards();
        }

        if (ED_GreedCityManager.Instance.IsSwiping(SwipeDirection.Left))
        {
            if (Data.isLocalSelected)
                WorldLeaderboards();
            else
                LoadLocalLeaderboards();
        }

    }

    /// <summary>
    /// Both underline images get the highlight colour; only the active one is shown. For true, the
    /// global header is highlighted, the local header dimmed, and only the global underline shown;
    /// false does the reverse.
    /// </summary>
    public void SetGlobalHighlight(bool isHighlighted)
    {
        GlobalHighlight.color = HighlightedColor;
        LocalHightlight.color = HighlightedColor;

        if (isHighlighted)
        {
            GlobalHeader.color = HighlightedColor;
            LocalHeader.color = NotHighlightedColor;
            GlobalHighlight.gameObject.SetActive(true);
            LocalHightlight.gameObject.SetActive(false);
        }
        else
        {
            GlobalHeader.color = NotHighlightedColor;
            LocalHeader.color = HighlightedColor;
            GlobalHighlight.gameObject.SetActive(false);
            LocalHightlight.gameObject.SetActive(true);
        }
    }

    private void Translate()
    {
        // The title is set as fixed text; the other labels are looked up in the "LEADERBOARDS"
        // section.
        Header.text = "LEADERBOARDS";
        RichList.text = Language.Get("RichList", "LEADERBOARDS");
        HallOfFame.text = Language.Get("HallOfFame", "LEADERBOARDS");
        TopBusinesses.text = Language.Get("TopBusinesses", "LEADERBOARDS");        
        BusinessByNumCustomers.text = Language.Get("BusinessByNumCustomers", "LEADERBOARDS");
        RecentlyAddedBusinesses.text = Language.Get("RecentlyAddedBusinesses", "LEADERBOARDS");
        TopCountriesByNumBusinesses.text = Language.Get("TopCountryByNumBusinesses", "LEADERBOARDS");
    }

    /// <summary>
    /// The picked item comes back through DropDownListClicked with TypeId 1.
    /// </summary>
    public void DropDownCountryClicked()
    {        
        DropDownList.gameObject.SetActive(true);
        CountryDropdownScroller.OnPreFetchingFinished(Data.ListCountries);        
    }

    public void DropDownStateClicked()
    {
        DropDownList.gameObject.SetActive(true);
        CountryDropdownScroller.OnPreFetchingFinished(Data.ListStates);
        
    }

    /// <summary>
    /// The panel switches first; the lists are requested only when the country list is still empty.
    /// </summary>
    public void LoadLocalLeaderboards()
    {
        MainMenuController.ChangeMenu(LocalMenuPanel);
        SetGlobalHighlight(false);
        DropDownList.gameObject.SetActive(false);
        Data.isLocalSelected = true;

        if (Data.ListCountries.Count != 0)
            return;
            
        // Loading shows and the dropdowns are disabled until the answer arrives.
        StartLoading();

        EnableDropdowns(false);

        var request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/LeaderboardLocal/"), HTTPMethods.Get, (req, response) =>
        {
            // A failed request leaves the lists empty, so the next switch to local asks again.
            if (response == null || !response.IsSuccess)
            {                
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                return;
            }

            var menu = JsonConvert.DeserializeObject<LocalLeaderboardMenu>(response.DataAsText);
            
            foreach (var item in menu.Countries)
            {
                ED_DropDownListItemModel value = new ED_DropDownListItemModel();
                // Countries get TypeId 1 and states TypeId 2, which DropDownListClicked uses to
                // tell them apart.
                value.TypeId = 1;
                value.Id = item.CountryId;
                value.Name = item.Name.Trim();
                Data.ListCountries.Add(value);                                    
            }

            foreach (var item in menu.States)
            {
                ED_DropDownListItemModel value = new ED_DropDownListItemModel();
                value.TypeId = 2;
                value.Id = item.StateId;
                value.Name = item.Name.Trim();
                Data.ListStates.Add(value);
            }

            // The server picks the starting country and state.
            Data.SelectedCountryId = menu.CountrySelectedId;
            Data.SelectedStateId = menu.StateSelectedId;            

            var SelectedCountry = menu.Countries.Find(x => x.CountryId == menu.CountrySelectedId);
            // A selected id missing from its list, such as no state (0), keeps the label's text.
            if (SelectedCountry != null)
                CountryDropdownText.text = SelectedCountry.Name;
            var SelectedState = menu.States.Find(x => x.StateId == menu.StateSelectedId);
            if (SelectedState != null)
                StateDropdownText.text = SelectedState.Name;
            
            EnableDropdowns(true);

            EndLoading();
        });

        ED_Helper.HttpInfoAuthorized(request);
        
        EndLoading();
    }

    /// <summary>
    /// The lists are kept, so returning to local does not fetch them again.
    /// </summary>
    public void WorldLeaderboards()
    {        
        MainMenuController.ChangeMenu(GloabllMenuPanel);
        Data.isLocalSelected = false;
        DropDownList.gameObject.SetActive(false);
        SetGlobalHighlight(true);
    }

    public override void DropDownListClicked(int TypeId, int Id, string Value)
    {
        DropDownList.gameObject.SetActive(false);

        // For country id 12: the state is reset to 0 (national), the country id becomes 12, the
        // state label reads "Loading..." and states are fetched from API/LeaderboardLocal/12. The
        // state button stays disabled until they arrive.
        if (TypeId == 1)
        {
            StateButton.interactable = false;
            StateArrow.SetActive(false);
            // A new country starts at its national board.
            Data.SelectedStateId = 0;
            Data.SelectedCountryId = Id;
            CountryDropdownText.text = Value;
            StateDropdownText.text = "Loading...";
            LookupState(Id);
        }

        // A state only updates the selection and label; nothing is fetched.
        if (TypeId == 2)
        {
            Data.SelectedStateId = Id;
            StateDropdownText.text = Value;
        }
    }

    /// <summary>
    /// On success the state list is replaced, not appended. On failure the state button stays
    /// disabled with the label "Loading..." until another country is chosen.
    /// </summary>
    private void LookupState(int countryId)
    {
        var request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/LeaderboardLocal/" + countryId), HTTPMethods.Get, (req, response) =>
        {
            if (response == null || !response.IsSuccess)
            {                
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                return;
            }
            var states = JsonConvert.DeserializeObject<List<StateProvinceItem>>(response.DataAsText);

            Data.ListStates = new List<ED_DropDownListItemModel>();
            foreach (var item in states)
            {
                ED_DropDownListItemModel value = new ED_DropDownListItemModel();               
                value.TypeId = 2;
                value.Id = item.StateId;
                value.Name = item.Name.Trim();
                Data.ListStates.Add(value);                
            }

            // Once states load, the label reads "National", the board the new country starts at.
            StateDropdownText.text = "National";

            EnableDropdowns(true);
        });

        ED_Helper.HttpInfoAuthorized(request);
        EndLoading();
    }
       
    /// <summary>
    /// Data is saved so Start can restore this selection on return. Item 8 opens recently added
    /// businesses, 5 the top countries, 6 or 7 the business leaderboard (8 is caught first), and
    /// any other value the player leaderboard; for example 7 opens BusinessLeaderboard.
    /// </summary>
    public void GoTo(int selectedItem)
    {
        ScreenData.Params.Add("LeaderboardType", selectedItem.ToString());
        ScreenData.Data = JsonConvert.SerializeObject(Data);

        if (selectedItem == 8)
        {
            GoToScreen(ScreenName.LeaderboardRecentBusinessesAdded);
        }
        else if (selectedItem == 5)
        {
            GoToScreen(ScreenName.LeaderboardTopCountries);
        }
        else if (selectedItem >= 6 && selectedItem <= 8)
            GoToScreen(ScreenName.BusinessLeaderboard);
        else
            GoToScreen(ScreenName.Leaderboard);
    }

    /// <summary>
    /// Adds the local selection to the parameters. Country 12 with state 0 gives tile type Country,
    /// CountryId "12" and StateId "0"; any chosen state gives tile type State; with neither chosen
    /// no tile type is added. There is no top-countries route here, so 5 opens the player
    /// leaderboard.
    /// </summary>
    public void GoToLocal(int selectedItem)
    {
        ScreenData.Params.Add("LeaderboardType", selectedItem.ToString());

        if (Data.SelectedCountryId != 0 && Data.SelectedStateId == 0)
            ScreenData.Params.Add("TournamentTileTypeId", ((int)ED_TournamentTileType.Country).ToString());

        if (Data.SelectedStateId != 0)
            ScreenData.Params.Add("TournamentTileTypeId", ((int)ED_TournamentTileType.State).ToString());

        ScreenData.Params.Add("CountryId", Data.SelectedCountryId.ToString());
        ScreenData.Params.Add("StateId", Data.SelectedStateId.ToString());
        ScreenData.Data = JsonConvert.SerializeObject(Data);
        

        if (selectedItem == 8)
        {
            GoToScreen(ScreenName.LeaderboardRecentBusinessesAdded);
        }
        else if (selectedItem >= 6 && selectedItem <= 8)
            GoToScreen(ScreenName.BusinessLeaderboard);
        else
            GoToScreen(ScreenName.Leaderboard);
    }


}
