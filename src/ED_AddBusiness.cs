/*
 * Runs a screen where the user picks a business category, then a business type, types a name and
 * sends a purchase request for a business at a chosen map location. Category lists are downloaded
 * over HTTP, and each successful response plus every selection is serialized into the shared
 * ED_GreedCityManager.ScreenData string, so Start can rebuild the screen from that JSON instead of
 * downloading again. The list item components call back into CategorySelected and
 * SubCategorySelected. The key that arrives with the main categories is sent with the purchase,
 * and a successful purchase records the returned id and moves to the business main screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Facebook.Unity;
using UnityEngine.Events;
using System;
using BestHTTP;
using Firebase.Analytics;
using static ED_VisitPlace;

public class ED_AddBusiness : ED_Screen
{
    public RectTransform ScrollPanel;

    public GameObject MissionComplete;

    [Header("Business Category DropDown")]
    public RectTransform MainCategoryDDL;
    public GameObject MainCategory;
    public ED_CategoryItem MainCategoryPrefab;
    public Text CategoryName;
    public Transform MainCategoryParent;
    public CanvasGroup CategoryCanvas;
    /// <summary>
    /// Taken from MainCategoryDDL in Awake and scrolled back to the top whenever the category
    /// section is revealed.
    /// </summary>
    ScrollRect mainScroller;

    [Header("Business Type DropDown")]
    public RectTransform SubCategoryDDL;
    public GameObject SubCategory;
    public ED_SubCategoryItem SubCategoryPrefab;
    public Text SubCategoryName;
    public Transform SubCategoryParent;
    public CanvasGroup SubCategoryCanvas;
    ScrollRect subcategoryScroller;

    [Header("Business Name")]
    public GameObject BusinessName;
    public Image TextEntryPanel;
    public InputField KeyboardEntryfield;
    public Transform PlaceHolder;
    public Text remainingCharacters;

    [Header("Purchase")]
    public GameObject PurchaseButton;
    public Text Cost;

    [Header("Map")]
    public OnlineMaps Map;

    /// <summary>
    /// Only the subcategory rows are tracked, so GetSubCategoriesFinished can destroy the previous
    /// list before a new one arrives.
    /// </summary>
    List<ED_SubCategoryItem> subCategories = new List<ED_SubCategoryItem>();

    /// <summary>
    /// Mirror of everything loaded or chosen on this screen; SaveScreenData serializes it after
    /// each change so LoadData can restore it.
    /// </summary>
    AddBusinessData screenData = new AddBusinessData();

    /// <summary>
    /// Replaced by the Key from the main category response in loadMainCategories and sent as
    /// Business.Key by Purchase.
    /// </summary>
    Guid businessKey = new Guid();

    protected override void Awake()
    {
        base.Awake();
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.AddBusiness;

        MainCategoryDDL.gameObject.SetActive(false);

        //get main category
        var items = MainCategoryParent.GetComponentsInChildren<ED_CategoryItem>();

        // Any category items already under the parent are removed so that only rows built from
        // downloaded data appear.
        for (int i = 0; i < items.Length; i++)
        {
            Destroy(items[i].gameObject);
        }

        // Every step section starts hidden and is revealed as the user progresses: categories,
        // then types, then name, then purchase.
        MainCategory.SetActive(false);
        SubCategory.SetActive(false);
        BusinessName.SetActive(false);
        PurchaseButton.SetActive(false);
        MissionComplete.SetActive(false);

        mainScroller = MainCategoryDDL.GetComponent <ScrollRect>();
        subcategoryScroller = SubCategoryDDL.GetComponent<ScrollRect>();
    }

    /// <summary>
    /// Back closes an open dropdown first, checking the main list before the type list; only when
    /// neither is open does it leave the screen.
    /// </summary>
    public override void OnBackPressed()
    {
        if (MainCategoryDDL.gameObject.activeSelf)
            MainCategoryDDL.gameObject.SetActive(false);
        else
            if (SubCategoryDDL.gameObject.activeSelf)
            SubCategoryDDL.gameObject.SetActive(false);
        else
        {
            // The zero vector means no location has been chosen, which is what Start tests for.
            ED_GreedCityManager.AddBusinessLocation = new Vector2();
            base.OnBackPressed();
        }
    }

    protected override void Start()
    {
        base.Start();

        TextEntryPanel.enabled = false;

        // A non-empty saved string means this screen was visited before, so its state is rebuilt
        // from JSON rather than downloaded.
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            LoadData();
        else
            GetMainCategories();

        // A non-zero location means a spot was picked, so the map centres there and the category
        // section appears; otherwise the map centres on the player's own coordinates and the steps
        // stay hidden.
        if (ED_GreedCityManager.AddBusinessLocation != new Vector2())
        {
            Map.SetPosition(ED_GreedCityManager.AddBusinessLocation.x, ED_GreedCityManager.AddBusinessLocation.y);
            ShowBusinessCategories();
        }
        else
            Map.SetPosition(ED_GreedCityManager.Longitude, ED_GreedCityManager.Latitude);

        FirebaseAnalytics.SetCurrentScreen("AddBusiness", "Add a Business");
    }

    void LoadData()
    {
        screenData = JsonConvert.DeserializeObject<AddBusinessData>(ED_GreedCityManager.ScreenData);

        // Passing false below stops CategorySelected from requesting subcategories, because the
        // saved subcategory JSON is rebuilt directly instead.
        loadMainCategories(screenData.MainCategory);

        if (screenData.SelectedMainCategory != null)
            CategorySelected(screenData.SelectedMainCategory, screenData.SelectedMainCategoryId, false);

        if (screenData.SubCategory != null)
        {
            SubCategory.SetActive(true);
            subcategoryScroller.verticalNormalizedPosition = 1;
            loadSubCategory(screenData.SubCategory);

            // An id of 0 means no business type was chosen before the state was saved.
            if (screenData.SelectedSubCategoryId != 0)
            {
                SubCategorySelected(screenData.SelectedSubCategory, screenData.SelectedSubCategoryId, screenData.CostCredits, screenData.CostDiamonds);
            }
        }

        if (screenData.BusinessName != null)
        {
            KeyboardEntryfield.text = screenData.BusinessName;

            // Rebuilds the character counter and the purchase button state from the restored name.
            UpdateBusinessName();
        }
    }

    void ShowBusinessCategories()
    {
        MainCategory.SetActive(true);
        mainScroller.verticalNormalizedPosition = 1;
    }

    void GetMainCategories()
    {
        // The dropdown is dimmed and disabled while downloading; only loadMainCategories restores
        // it, so after a failure it stays disabled with the error text showing.
        MainMenuBar.StartLoading();
        CategoryName.text = "DOWNLOADING";
        CategoryCanvas.alpha = 0.3f;
        CategoryCanvas.interactable = false;

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/BusinessCategories/"), HTTPMethods.Get, GetMainCategoriesFinished);

        ED_Helper.HttpInfoAuthorized(request, 2);
    }

    void GetMainCategoriesFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        MainMenuBar.EndLoading();

        // A null response means no response arrived at all, as distinct from a server error status
        // handled further down.
        if (response == null)
        {
            CategoryName.text = "ERROR - PLEASE RETRY";
            CategoryCanvas.alpha = 0.3f;

        }
        else if (response.IsSuccess)
        {
            // The raw JSON is saved before parsing so that a restored screen can parse the same
            // text again.
            screenData.MainCategory = response.DataAsText;

            SaveScreenData();

            loadMainCategories(response.DataAsText);
        }
        else
        {
            CategoryName.text = "ERROR - PLEASE RETRY";
        }
    }

    /// <summary>
    /// Expects a JSON object carrying Key, isUnlocked and a MainCategories list, and builds one
    /// list row per category.
    /// </summary>
    void loadMainCategories(string response)
    {
        CategoryName.text = "SELECT A CATEGORY";
        CategoryCanvas.alpha = 1f;
        CategoryCanvas.interactable = true;

        var mainCategories = JsonConvert.DeserializeObject<MainCategoryWithKey>(response);

        businessKey = mainCategories.Key;

        // When the response reports the feature as locked, the MissionComplete panel is shown.
        if (!mainCategories.isUnlocked)
            MissionComplete.SetActive(true);

        for (int i = 0; i < mainCategories.MainCategories.Count; i++)
        {
            var item = Instantiate(MainCategoryPrefab);

            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            item.transform.SetParent(MainCategoryParent, false);
            item.AddBusinessScreen = this;
            item.Id = mainCategories.MainCategories[i].Id;
            item.Header.text = mainCategories.MainCategories[i].Name;
            item.SubHeader.text = mainCategories.MainCategories[i].Description;
        }
    }

    /// <summary>
    /// The type section is shown right away with a DOWNLOADING label, and GetSubCategoriesFinished
    /// fills it in when the request for this category id returns.
    /// </summary>
    void ShowSubCategory(int id)
    {
        MainMenuBar.StartLoading();

        SubCategoryName.text = "DOWNLOADING";
        SubCategoryCanvas.alpha = 0.3f;
        SubCategoryCanvas.interactable = false;

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/BusinessCategories/" + id), HTTPMethods.Get, GetSubCategoriesFinished);

        ED_Helper.HttpInfoAuthorized(request);

        SubCategory.SetActive(true);
        subcategoryScroller.verticalNormalizedPosition = 1;
    }
    
    void GetSubCategoriesFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        MainMenuBar.EndLoading();

        if (response == null)
        {
            SubCategoryName.text = "ERROR - PLEASE RETRY";
            SubCategoryCanvas.alpha = 0.3f;

        }
        else
        {
            // Old rows are cleared on any response that arrives, even a failed one, so the list is
            // left empty beside the error label.
            for (int i = 0; i < subCategories.Count; i++)
            {
                Destroy(subCategories[i].gameObject);
            }

            subCategories = new List<ED_SubCategoryItem>();
            if (response.IsSuccess)
            {
                screenData.SubCategory = response.DataAsText;

                SaveScreenData();

                loadSubCategory(response.DataAsText);
            }
            else
            {
                SubCategoryName.text = "ERROR - PLEASE RETRY";
            }
        }
    }

    void loadSubCategory(string response)
    {
        SubCategoryName.text = "SELECT BUSINESS TYPE";
        SubCategoryCanvas.alpha = 1f;
        SubCategoryCanvas.interactable = true;

        var categories = JsonConvert.DeserializeObject<List<Categories>>(response);

        for (int i = 0; i < categories.Count; i++)
        {
            var item = Instantiate(SubCategoryPrefab);
            item.transform.SetParent(SubCategoryParent, false);
            item.AddBusinessScreen = this;
            item.Id = categories[i].Id;
            item.Header.text = categories[i].Name;
            item.Level.text = categories[i].LevelName;             
            // For example, 500 credits and 1 diamond reads "500 credits, 1 diamond", and 3
            // diamonds reads "3 diamonds"; the word credits is never made singular.
            item.Price.text = string.Format("{0} {1}, {2} {3}", categories[i].RequiredCredits, "credits", categories[i].RequiredDiamonds, categories[i].RequiredDiamonds == 1 ? "diamond" : "diamonds");
            item.Credits = categories[i].RequiredCredits;
            item.Diamonds = categories[i].RequiredDiamonds;
            subCategories.Add(item);
        }
    }

    /// <summary>
    /// Called by a category row when it is tapped, and by LoadData with fetchSubcategory false
    /// during a restore.
    /// </summary>
    public void CategorySelected(string header, int Id, bool fetchSubcategory = true)
    {
        if (MainCategoryDDL.gameObject.activeSelf) MainCategoryDDL.gameObject.SetActive(false);

        CategoryName.text = header;
        screenData.SelectedMainCategory = header;
        screenData.SelectedMainCategoryId = Id;

        SaveScreenData();

        if(fetchSubcategory)
            ShowSubCategory(Id);

    }

    /// <summary>
    /// Stores the chosen type and its cost, then reveals the name step with the cost text built the
    /// same way as each row's price.
    /// </summary>
    public void SubCategorySelected(string header, int id, int credits, int diamonds)
    {
        if (SubCategoryDDL.gameObject.activeSelf) SubCategoryDDL.gameObject.SetActive(false);

        SubCategoryName.text = header;
        screenData.SelectedSubCategory = header;
        screenData.SelectedSubCategoryId = id;
        screenData.CostCredits = credits;
        screenData.CostDiamonds = diamonds;

        SaveScreenData();

        BusinessName.SetActive(true); 
        Cost.text = string.Format("{0} {1}, {2} {3}", credits, "credits", diamonds, diamonds == 1 ? "diamond" : "diamonds");
    }

    public override void Update()
    {
        base.Update();

        // Each frame the content is pushed below the top bar; a bar 120 units tall puts the panel
        // at y -120.
        ScrollPanel.anchoredPosition = new Vector2(ScrollPanel.anchoredPosition.x, -TopMenuBar.RectTransform.rect.height);

        if (MainCategoryDDL.gameObject.activeSelf)
            MainCategoryDDL.anchoredPosition = new Vector2(MainCategoryDDL.anchoredPosition.x, -TopMenuBar.RectTransform.rect.height);
    }

    public void UpdateBusinessName()
    {
        // Shows how many characters remain out of 300; a 12-character name shows "288/300".
        remainingCharacters.text = string.Format("{0}/300", 300 - KeyboardEntryfield.text.Length);

        screenData.BusinessName = KeyboardEntryfield.text;

        SaveScreenData();

        // At least two characters are needed: "A" hides the purchase button and "AB" shows it.
        if (KeyboardEntryfield.text.Length > 1)
        {
            if (!PurchaseButton.activeSelf)
                PurchaseButton.SetActive(true);
        }
        else
        {
            if (PurchaseButton.activeSelf)
                PurchaseButton.SetActive(false);
        }
    }

    void SaveScreenData()
    {
        // Overwrites the shared string with the full current state, which is what makes LoadData
        // work after the screen is re-entered.
        ED_GreedCityManager.ScreenData = JsonConvert.SerializeObject(screenData);
    }

    public void ShowMainCategoryListWindow()
    {
        MainCategoryDDL.gameObject.SetActive(true);
    }

    public void ShowSubCategoryListWindow()
    {
        SubCategoryDDL.gameObject.SetActive(true);
    }

    public void OpenMap()
    {
        GoToScreen(ScreenName.AddABusinessMap, true);
    }    

    /// <summary>
    /// Interaction and the screen transition are turned off while the request runs;
    /// AddBusinessFinished turns them back on before it checks the outcome.
    /// </summary>
    public void Purchase()
    {
        TopMenuBar.StartLoading();

        CanvasGroup.alpha = 0.2f;
        CanvasGroup.interactable = false;
        transition.enabled = false;

        Business business = new Business();
        business.Name = KeyboardEntryfield.text;
        business.SubCategoryId = screenData.SelectedSubCategoryId;
        // The stored location keeps longitude in x and latitude in y, the same order Start passes
        // to Map.SetPosition.
        business.Longitude = ED_GreedCityManager.AddBusinessLocation.x;
        business.Latitude = ED_GreedCityManager.AddBusinessLocation.y;
        business.Key = businessKey;

        var JsonBusiness = JsonConvert.SerializeObject(business);

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Business/"), HTTPMethods.Put, AddBusinessFinished);

        // The serialized business is passed as the request body.
        ED_Helper.HttpInfoAuthorized(request, 2, JsonBusiness);
    }

    void AddBusinessFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        CanvasGroup.alpha = 1;
        CanvasGroup.interactable = true;
        transition.enabled = true;
        TopMenuBar.EndLoading();

        if (response == null)
        {
            ED_Helper.ShowMessageBox("unable to add business", "please try again", "Ok");
            return;
        }

        if (response.IsSuccess)
        {
            // The response body is parsed as a long and narrowed to int to become the selected
            // business id.
            ED_GreedCityManager.SelectedBusiness.Id = (int)JsonConvert.DeserializeObject<long>(response.DataAsText);
            ED_GreedCityManager.SelectedBusiness.Name = KeyboardEntryfield.text;

            FirebaseAnalytics.LogEvent("Added Business", "NEW BUSINESS", ED_GreedCityManager.SelectedBusiness.Name);
            GoToScreen(ScreenName.BusinessMain);

        }
        else
        {
            Debug.Log("Response: " + response.DataAsText);
            ED_Helper.ShowMessageBox("unable to add business", response.DataAsText, "Ok");
        }
    }
}
