/*
 * Fetches a business's history from the server one page at a time and turns each entry into a
 * scroller row. ViewBusinessHistory makes the first request. After that, LateUpdate asks for the
 * next page when the bottom visible row comes within three rows of the loaded count, unless a
 * request is still in flight or an empty page has marked the end. The response callback clears the
 * in-flight flag and advances the page number on success. LoadData then deserializes the JSON
 * list, builds each row's localized value text, date strings, status and icon, and appends the
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;

public class ED_BusinessHistoryScreen : ED_ScreenOverlay
{
    public ED_Scroller HistoryScroller;
    public ED_BusinessScreen BusinessScreen;

    [Header("PREFABS")]
    public ED_ScrollCellView RowPrefab;

    [Header("ICONS")]
    public Sprite UpgradedIcon;
    public Sprite PurchasedIcon;
    public Sprite SoldIcon;
    public Sprite StockIcon;
    public Sprite FoundedIcon;
    public Sprite JoinedIcon;

    private int _pageNumber = 0;
    /// <summary>
    /// Total rows added across all pages; LateUpdate compares it with the bottom visible index, and
    /// while it is zero no paging is triggered.
    /// </summary>
    private int _numRows = 0;
    private bool isSearching = false;
    /// <summary>
    /// Set once a page comes back empty and never cleared here, so paging stops for the life of
    /// this component.
    /// </summary>
    private bool isEnd = false;

    protected override void Start()
    {
        base.Start();
    }

    public void ViewBusinessHistory()
    {
        GetBusinessHistory();
    }

    public void LateUpdate()
    {
        if (_numRows > 0)
        {
            // Example: with 20 rows loaded, a bottom visible index of 17 or more asks for the next
            // page.
            if (HistoryScroller.BottomVisibleIndex >= _numRows - 3 && !isSearching && !isEnd)
            {
                GetBusinessHistory();
            }
        }
    }

    private void GetBusinessHistory()
    {
        // Keeps ViewBusinessHistory and LateUpdate from issuing a second request while one is
        // pending.
        if (isSearching)
            return;

        isSearching = true;

        MainMenuBar.StartLoading();
        // The selected business id and current page number go into the URL, and OnRequestFinished
        // receives the reply.
        var request = new HTTPRequest(new System.Uri(ED_Globals.GreedURL + "API/BusinessHistory/" + ED_GreedCityManager.SelectedBusiness.Id + "?pageNumber=" + _pageNumber), HTTPMethods.Get, OnRequestFinished);
        ED_Helper.HttpInfoAuthorized(request, 2);
    }

    private void OnRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        // Cleared before any checks, so a null or failed response still lets later scrolling
        // request again. _pageNumber advances only with a page that came back, so a failed page is
        // asked for again.
        isSearching = false;
        MainMenuBar.EndLoading();
        if (response == null)
            return;

        if (response.IsSuccess)
        {
            _pageNumber++;
            try
            {
                // _pageNumber has already advanced, so a page that fails to parse is logged and
                // not requested again.
                LoadData(response.DataAsText);
            }
            catch (Exception ex)
            {
                Debug.Log("ERROR: " + ex.Message);
            }
        }
        else
        {
            Debug.Log("RESPONSE: " + response.DataAsText);
        }
    }

    private void LoadData(string response)
    {
        List<BusinessHistoryItems> items = JsonConvert.DeserializeObject<List<BusinessHistoryItems>>(response);

        // An empty page adds nothing to the count and sets isEnd.
        _numRows += items.Count;

        if (items.Count == 0)
            isEnd = true;

        for (int i = 0; i < items.Count; i++)
        {
            ED_HistoryRowItem item = new ED_HistoryRowItem();
            item.UserId = items[i].UserId;
            item.Alias = items[i].Alias;
            item.Message = items[i].Description;
            item.Value = items[i].Credits.ToString();
            item.HistoryType = ED_HistoryType.Player;

            // With no diamonds, the credit word goes on its own line, e.g. 5 credits gives newline
            // + "credits". A credit count of 0 or less leaves ValueAppendix unset.
            if (items[i].Diamonds == 0)
            {
                if (items[i].Credits > 1)
                {
                    item.ValueAppendix = Environment.NewLine + Language.Get("credits", "HOME");
                }
                if (items[i].Credits == 1)
                {
                    item.ValueAppendix = Environment.NewLine + Language.Get("credit", "HOME");
                }
            }
            else
            {
                // With diamonds, the credit word takes a trailing comma and the diamonds follow on
                // a new line. For example, 1 credit and 3 diamonds gives "credit," + newline + "3
                // diamonds". Negative diamonds add only the credit part.
                if (items[i].Credits > 1)
                {
                    item.ValueAppendix = Language.Get("credits", "HOME") + ",";
                }

                if (items[i].Credits == 1)
                {
                    item.ValueAppendix = Language.Get("credit", "HOME") + ",";
                }

                if (items[i].Diamonds > 0)
                {
                    if (items[i].Diamonds > 1)
                    {
                        item.ValueAppendix += Environment.NewLine + items[i].Diamonds + " " + Language.Get("diamonds", "HOME");
                    }

                    if (items[i].Diamonds == 1)
                    {
                        item.ValueAppendix += Environment.NewLine + items[i].Diamonds + " " + Language.Get("diamond", "HOME");
                    }
                }
            }

            // Language and country both come from the current language code, with EN mapped to
            // country US to give "en-US". If the combination is not a culture .NET knows, the
            // CultureInfo constructor throws, the catch in OnRequestFinished logs it, and rows
            // already added for this page stay.
            var language = Language.CurrentLanguage().ToString();
            var country = Language.CurrentLanguage().ToString();
            if (Language.CurrentLanguage() == LanguageCode.EN) country = "US";

            CultureInfo culture = new CultureInfo(language.ToLower() + "-" + country.ToUpper());
            item.DayOfWeek = items[i].DateTime.ToString("dddd", culture);
            item.DateString = items[i].DateTime.ToString("d MMM yyyy", culture);
            item.TimeString = items[i].DateTime.ToString("h:mm tt", culture);


            item.Prefab = RowPrefab;
            item.InstancePrefab = RowPrefab;
            item.Screen = BusinessScreen;

            // ActionId values other than 1–4 leave Status and IconSprite unset. Stocked rows reuse
            // the "purchased" text but show StockIcon.
            switch (items[i].ActionId)
            {
                case 1: // Founded
                    item.Status = Language.Get("founded", "HOME");
                    item.IconSprite = FoundedIcon;
                    break;
                case 2: // Purchased
                    item.Status = Language.Get("purchased", "HOME");
                    item.IconSprite = PurchasedIcon;
                    break;
                case 3: // Stocked
                    item.Status = Language.Get("purchased", "HOME");
                    item.IconSprite = StockIcon;
                    break;
                case 4: // Upgraded
                    item.Status = Language.Get("upgraded", "HOME");
                    item.IconSprite = UpgradedIcon;
                    break;
            }

            // Add row to the scroller
            HistoryScroller.AddRow(item);
        }
    }
}
