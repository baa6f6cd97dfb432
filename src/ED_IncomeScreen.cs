/*
 * Shows the player's income screen: balance, the weekly income change, a bar chart of daily income
 * and rows that can be claimed. Start draws at once from the response cached in
 * ED_GreedCityManager.ScreenData through LoadData. GetData fetches API/Income, and its handler
 * stores and loads the new text. LoadData fills the running totals, the chart targets and the list
 * sections, while Update stacks the panels and animates the bars each frame. ClaimIncome adds a
 * row's value to the totals, removes the row and any emptied section header, and PUTs the claim to
 * API/Profile; when the list empties it triggers one delayed refetch before the no-income text
 * shows.
 */
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Firebase.Analytics;

public class ED_IncomeScreen : ED_LongListScreen
{

    /// <summary>
    /// Running balance shown in the profile panel. LoadData seeds both values from the server
    /// response, and each ClaimIncome adds the claimed row's values.
    /// </summary>
    private int totalCredits;
    private int totalDiamonds;

    public Text Credits;
    public Text Diamonds;
    public Text Alias;
    public Image Thumbnail;

    [Header("TRANSLATIONS")]
    public Text CustomerIncome;
    public Text Description;
    public Text NoIncome;
    public Text txtThisWeek;
    public Text txtPreviousWeek;
    public Text txtCredits;

    [Header("STATS")]
    public Text IncomeThisWeek;
    public Text IncomeLastWeek;
    public Text IncomeChange;
    public Text StatMiddleDay;
    public Text StatFirstDay;
    public Image PositiveIncome;
    public Image NegativeIncome;
    /// <summary>
    /// One image per chart bar, and Start wraps each in an ED_BarGraph. LoadData indexes BarGraph
    /// by position, so there must be at least as many images as IncomePerDay entries.
    /// </summary>
    public Image[] Days;
    public List<ED_BarGraph> BarGraph;
    public Color TopDayColor;
    public Color TopDayDarkColor;

    [Header("PREFABS")]
    public ED_CellView HeaderPrefab;
    public ED_CellView RowPrefab;

    public RectTransform TopPanel;
    public RectTransform PlayerBalance;
    public RectTransform IncomeStats;
    public RectTransform Scroller;

    [Header("SFX")]
    [SerializeField] private AudioClip ClaimIncomeSFX;
    private AudioSource audio;
    /// <summary>
    /// Allows one automatic refetch when claiming empties the list. ClaimIncome clears it when it
    /// schedules that refetch, and LoadData sets it again whenever the server returns rows to
    /// claim.
    /// </summary>
    private bool reCheck = true;

    protected override void Awake()
    {
        base.Awake();
        audio = GetComponent<AudioSource>();
    }

    protected override void Start()
    {
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.Income;

        // The selected player on the new screen stack entry is the local player.
        ScreenData.SelectedPlayer.Id = ED_GreedCityManager.Player.Id;
        ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.Player.Alias;
        ScreenData.SelectedPlayer.Thumbnail = ED_GreedCityManager.Player.Thumbnail;

        UpdateProfileBalance(ED_GreedCityManager.Player.Credits, ED_GreedCityManager.Player.Diamonds);
        Alias.text = ED_GreedCityManager.Player.Alias;
        if (ED_GreedCityManager.Player.Thumbnail != null)
            Thumbnail.sprite = ED_GreedCityManager.Player.Thumbnail;
        NoIncome.enabled = false;

        isSearching = true;

        TopMenuBar.StartLoading();
        PositiveIncome.enabled = false;
        NegativeIncome.enabled = false;
        IncomeChange.text = "";

        BarGraph = new List<ED_BarGraph>();
        // Bars start at zero height and grow once LoadData sets their targets and enables them.
        for (int i = 0; i < Days.Length; i++)
        {
            Days[i].rectTransform.sizeDelta = new Vector2(Days[i].rectTransform.sizeDelta.x, 0f);
            ED_BarGraph day = new ED_BarGraph();
            day.Day = Days[i];
            BarGraph.Add(day);
        }

        // Axis labels are three-letter weekday names in UTC, upper-cased, for six and fourteen
        // days back.
        StatMiddleDay.text = DateTime.UtcNow.Subtract(TimeSpan.FromDays(6)).ToString("ddd").ToUpper();
        StatFirstDay.text = DateTime.UtcNow.Subtract(TimeSpan.FromDays(14)).ToString("ddd").ToUpper();

        Translate();
        // Draws the last cached response straight away; an empty cache makes LoadData return
        // without changes.
        LoadData(ED_GreedCityManager.ScreenData);
        FirebaseAnalytics.SetCurrentScreen("Income", "Income Screen");
        base.Start();
    }

    private void Translate()
    {
        Header.text = Language.Get("Income", "HOME").ToUpper();
        CustomerIncome.text = Language.Get("CustomerIncome", "HOME");
        Description.text = Language.Get("ClaimIncome", "HOME");
        NoIncome.text = Language.Get("NoIncome", "HOME");
        txtThisWeek.text = Language.Get("ThisWeek", "HOME");
        txtPreviousWeek.text = Language.Get("PreviousWeek", "HOME");
        txtCredits.text = Language.Get("credits", "HOME");
    }

    public override void Update()
    {
        // This runs every frame so each panel follows height changes in the ones above it. The
        // balance panel sits under the top panel, the stats sit under both, and the scroller's top
        // edge sits under all three.
        PlayerBalance.anchoredPosition = new Vector2(0, -TopPanel.sizeDelta.y);
        IncomeStats.anchoredPosition = new Vector2(0, -TopPanel.sizeDelta.y + -PlayerBalance.sizeDelta.y);
        Scroller.offsetMax = new Vector2(Scroller.offsetMax.x, -TopPanel.sizeDelta.y + -PlayerBalance.sizeDelta.y + -IncomeStats.sizeDelta.y);
        foreach (ED_BarGraph day in BarGraph)
        {
            day.Update();
        }
        base.Update();
    }

    public override void Refresh()
    {
        list.Data.Clear();
        base.Refresh();
    }

    public void ClaimIncome(ED_IncomeRowItem rowData)
    {

        // Refresh Home
        ED_GreedCityManager.RefreshHomeScreen = true;

        // The totals are added to here rather than reloaded, so the shown balance changes before
        // the claim request is even sent.
        totalCredits += rowData.CreditsValue;
        totalDiamonds += rowData.DiamondsValue;

        audio.PlayOneShot(ClaimIncomeSFX);

        UpdateProfileBalance(totalCredits, totalDiamonds);

        // The analytics value is the formatted credits text, such as "+250", not CreditsValue.
        if (rowData.TypeId == 1)
            FirebaseAnalytics.LogEvent(
                FirebaseAnalytics.EventEarnVirtualCurrency,
                "CustomerIncome",
                rowData.Credits
            );

        if (rowData.TypeId == 2)
            FirebaseAnalytics.LogEvent(
                FirebaseAnalytics.EventEarnVirtualCurrency,
                "BusinessSold",
                rowData.Credits
            );

        list.RemoveRow(rowData);

        // Scans the remaining rows for any customer row (type 1) and any sold-business row (type
        // 2), and stops as soon as both are found.
        bool customerIncome = false;
        bool businessIncome = false;
        for (int i = 0; i < list.Data.Count; i++)
        {
            if (list.Data[i] is ED_IncomeRowItem)
            {
                ED_IncomeRowItem row = list.Data[i] as ED_IncomeRowItem;
                if (row.TypeId == 1) // Customer Income
                {
                    customerIncome = true;
                }
                if (row.TypeId == 2) // Business Income
                {
                    businessIncome = true;
                }
            }
            if (customerIncome && businessIncome)
            {
                break;
            }
        }
        // Removes the header of each section that now has no rows. A header's TypeId matches the
        // TypeId that LoadData gave that section's rows.
        if (!customerIncome || !businessIncome)
        {
            for (int i = 0; i < list.Data.Count; i++)
            {
                if (list.Data[i] is ED_IncomeHeaderItem)
                {
                    ED_IncomeHeaderItem header = list.Data[i] as ED_IncomeHeaderItem;
                    if (header.TypeId == 1 && customerIncome == false)
                    {
                        list.RemoveRow(header);
                    }
                    if (header.TypeId == 2 && businessIncome == false)
                    {
                        list.RemoveRow(header);
                    }
                }
            }
        }
        list.ReloadScroller();

        // A sold-business row is identified by its row id, and a customer row by its business id.
        Claim claim = new Claim();
        if (rowData.TypeId == 2)
            claim.Id = rowData.RowId;
        else {
            claim.Id = rowData.BusinessId;
        }
        claim.TypeId = rowData.TypeId;

        // Clears the response that OnRequestIncomeFinished stored on the screen stack, since it
        // still lists the claimed row.
        ScreenData.Data = null;

        var request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Profile"), BestHTTP.HTTPMethods.Put, OnRequestClaimedIncomeFinished);
        ED_Helper.HttpInfoAuthorized(request, 3, JsonConvert.SerializeObject(claim));

        // When the last row goes for the first time, the server is asked again after a delay. If
        // that refetch also brings nothing, LoadData shows the no-income text; after that, an
        // empty list shows it directly.
        if (list.Data.Count == 0)
        {
            if(reCheck)
            {
                reCheck = false;
                // Recheck for still more data if they are there
                TopMenuBar.StartLoading();
                StartCoroutine(RecheckAfterDelay());
            }
            else
                NoIncome.enabled = true;
        }
        else
            NoIncome.enabled = false;
    }

    /// <summary>
    /// Waits 1.5 seconds, then fetches the income list again. The claim PUT has already been sent
    /// when this starts.
    /// </summary>
    IEnumerator RecheckAfterDelay()
    {
        // Recheck the server again
        yield return new WaitForSeconds(1.5f);
        GetData();
    }

    private void OnRequestClaimedIncomeFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        if (response == null)
        {
        }
        else if (response.IsSuccess)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Debug.Log("ERROR: " + ex.Message);
            }
        }
    }

    public override void GetData()
    {
        base.GetData();
        var request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Income"), HTTPMethods.Get, OnRequestIncomeFinished);
        ED_Helper.HttpInfoAuthorized(request, 2);
    }

    /// <summary>
    /// The loading indicators end whatever the outcome; a null or failed response leaves the screen
    /// as it was.
    /// </summary>
    private void OnRequestIncomeFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        FinishedLoading();
        TopMenuBar.EndLoading();
        if (response == null)
        {
        }
        else if (response.IsSuccess)
        {
            try
            {
                // The response text is stored on the screen stack before loading, and LoadData
                // also caches it in ED_GreedCityManager for the next Start.
                ScreenData.Data = response.DataAsText;
                LoadData(response.DataAsText);
            }
            catch (Exception ex)
            {
                Debug.Log("ERROR: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Renders one IncomeV2 JSON response in this order: stats, chart, then list sections, with
    /// sold businesses before customers. It never removes rows, so anything already in the list
    /// stays ahead of the new ones.
    /// </summary>
    private void LoadData(string data)
    {
        if (string.IsNullOrEmpty(data))
            return;
        var income = JsonConvert.DeserializeObject<IncomeV2>(data);

        ED_GreedCityManager.ScreenData = data;

        totalCredits = income.Credits;
        totalDiamonds = income.Diamonds;

        IncomeThisWeek.text = income.IncomeThisWeek.ToString();
        IncomeLastWeek.text = income.IncomePreviousWeek.ToString();
        // The change is a ratio to last week, rounded to two decimals and shown as a percent. For
        // example, 150 this week against 120 gives 30 / 120 = 0.25, shown as "+25%", and 90
        // against 120 gives "-25%". With no income last week nothing is shown, which also avoids
        // dividing by zero.
        int difference = income.IncomeThisWeek - income.IncomePreviousWeek;
        if(income.IncomePreviousWeek > 0)
        {
            double divideResult = (Double)difference / income.IncomePreviousWeek;
            if (difference >= 0)
            {
                IncomeChange.text = "+"+(Math.Round(divideResult, 2) * 100).ToString() + "%";
                PositiveIncome.enabled = true;
                NegativeIncome.enabled = false;
            }
            else
            {
                IncomeChange.text = (Math.Round(divideResult, 2) * 100).ToString() + "%";
                PositiveIncome.enabled = false;
                NegativeIncome.enabled = true;
            }
        }
        else
        {
            IncomeChange.text = "";
            PositiveIncome.enabled = false;
            NegativeIncome.enabled = false;
        }
        
        // Largest daily value. It stays 0 for an empty list or when no day is above zero, and then
        // every bar gets zero height.
        float maxValue = 0;
        for (int i = 0; i < income.IncomePerDay.Count; i++)
        {
            if (maxValue < income.IncomePerDay[i]) maxValue = income.IncomePerDay[i];
        }

        int bar = 0;
        // Walks IncomePerDay from its last entry to its first, so bar 0 shows the last entry.
        // Heights scale to 140 with the top day at full height: with a maximum of 200, a day of 50
        // gets 35. Lerp clamps, so a negative day gets 0.
        for (int i = income.IncomePerDay.Count; i-- > 0;)
        {
            float newHeight = maxValue > 0 ? Mathf.Lerp(0, 140f, income.IncomePerDay[i] / maxValue) : 0f;
            BarGraph[bar].TargetHeight = newHeight;
            BarGraph[bar].isEnabled = true;
            // Every bar equal to the maximum, ties included, is recoloured. Bars after the seventh
            // use TopDayColor and the first seven use TopDayDarkColor; all other bars keep their
            // current colour.
            if (income.IncomePerDay[i] == maxValue)
            {
                if(bar > 6)
                    BarGraph[bar].Day.color = TopDayColor;
                else
                    BarGraph[bar].Day.color = TopDayDarkColor;
            }
            bar++;
        }

        // If either list is non-empty, the delayed refetch in ClaimIncome is armed again.
        if (income.CollectList.Count == 0 && income.CheckingCollectList.Count == 0)
            NoIncome.enabled = true;
        else
            reCheck = true;

        UpdateProfileBalance(income.Credits, income.Diamonds);
        // The sold-businesses header is added only when at least one type 2 entry exists. Entries
        // of other types in CollectList are not listed.
        bool hasSoldBusinesses = false;
        for (int i = 0; i < income.CollectList.Count; i++)
        {
            if (income.CollectList[i].TypeId == 2)
            {
                hasSoldBusinesses = true;
                break;
            }
        }
        if (hasSoldBusinesses)
        {
            ED_IncomeHeaderItem business = new ED_IncomeHeaderItem();
            business.Description = Language.Get("BusinessesSold", "HOME");
            business.HeaderTypeDescription = Language.Get("TapToClaim", "HOME");
            business.TypeId = 2;
            business.Prefab = HeaderPrefab;
            list.AddRow(business);
        }

        for (int i = 0; i < income.CollectList.Count; i++)
        {
            if (income.CollectList[i].TypeId == 2)
            {
                ED_IncomeRowItem row = new ED_IncomeRowItem();
                row.RowId = income.CollectList[i].RowId;
                row.BusinessId = income.CollectList[i].Id;
                row.BusinessName = income.CollectList[i].Name;
                row.BusinessLocation = income.CollectList[i].Location;
                row.When = ED_RelativeTimeConverter.GetLocalRelativeTime(income.CollectList[i].DateTime);
                row.Description = income.CollectList[i].Description;
                row.TypeId = income.CollectList[i].TypeId;
                row.Prefab = RowPrefab;
                row.IncomeScreen = this;
                // CreditsValue and DiamondsValue feed ClaimIncome's totals, while Credits and
                // Diamonds are display text.
                row.CreditsValue = income.CollectList[i].Credits;

                row.DiamondsValue = income.CollectList[i].Diamonds;

                row.Credits = string.Format("+{0}", income.CollectList[i].Credits);
                if (income.CollectList[i].Diamonds == 1)
                    row.Diamonds = string.Format("{0} {1}", income.CollectList[i].Diamonds, Language.Get("diamond", "HOME"));
                else
                    row.Diamonds = string.Format("{0} {1}", income.CollectList[i].Diamonds, Language.Get("diamonds", "HOME"));
                row.ScreenData = ScreenData;
                list.AddRow(row);
            }
        }
        if (income.CheckingCollectList.Count > 0)
        {
            ED_IncomeHeaderItem clients = new ED_IncomeHeaderItem();
            clients.Description = Language.Get("CustomersIncome", "HOME");
            clients.HeaderTypeDescription = Language.Get("TapToClaim", "HOME");
            clients.TypeId = 1;
            clients.Prefab = HeaderPrefab;
            list.AddRow(clients);
        }
        // Customer rows are always type 1 and carry no row id, date, description or diamonds, so
        // claiming one adds only credits.
        for (int i = 0; i < income.CheckingCollectList.Count; i++)
        {
            ED_IncomeRowItem row = new ED_IncomeRowItem();
            row.BusinessId = income.CheckingCollectList[i].Id;
            row.BusinessName = income.CheckingCollectList[i].Name;
            row.BusinessLocation = income.CheckingCollectList[i].Location;
            row.TypeId = 1;
            row.Prefab = RowPrefab;
            row.IncomeScreen = this;
            row.When = "";
            row.Description = "";
            row.CreditsValue = income.CheckingCollectList[i].Credits;
            row.DiamondsValue = 0;
            row.Credits = string.Format("+{0}", income.CheckingCollectList[i].Credits);
            row.Diamonds = "";
            row.ScreenData = ScreenData;
            list.AddRow(row);
        }

        list.ReloadScroller();
    }

    /// <summary>
    /// Exactly 1 uses the singular word; 0 and every other count use the plural.
    /// </summary>
    private void UpdateProfileBalance(int credits, int diamonds)
    {
        Credits.text = credits.ToString();
        if (diamonds == 1)
            Diamonds.text = string.Format("{0} {1}", diamonds, Language.Get("diamond", "HOME"));
        else
            Diamonds.text = string.Format("{0} {1}", diamonds, Language.Get("diamonds", "HOME"));
    }

    public void GoToPlayerProfile()
    {
        GoToScreen(ScreenName.PlayerProfile, true);
    }
}
