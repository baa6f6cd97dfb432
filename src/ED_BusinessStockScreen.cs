/*
 * Fetches stock figures for the business id in ED_GreedCityManager.SelectedBusiness and shows
 * remaining and maximum stock, with "item" or "items" picked by count. For an owner whose stock is
 * below maximum, it also reveals a purchase panel. OnRequestGetDataFinished caches the business
 * id, counts and cost in private fields, and PurchaseStock posts exactly those values, so a
 * purchase depends on an earlier successful fetch. A successful purchase flags the home and empire
 * screens for refresh, plays a sound and fetches again. On back press after a purchase, the
 * BusinessMain scene is asked to refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System;
using System.Net.Security;
using Firebase.Analytics;
using BestHTTP;

#region "DATA CLASSES"
/// <summary>
/// Target of the GET response body; Newtonsoft binds the JSON keys to these properties by name.
/// </summary>
public class StockV2
{
    public Int32 StockCost { get; set; }
    public Int32 StockQuantity { get; set; }
    public Int32 RemainingStock { get; set; }
    public Int32 PurchaseStockQuantity { get; set; }
    public bool isOwner { get; set; }

}

/// <summary>
/// Body of the purchase POST; PurchaseStock fills PurchaseStockQuote from the maximum stock, not
/// from the remaining count.
/// </summary>
public class PurchaseStockV2
{
    public int BusinessId { get; set; }
    public int PurchaseCreditsQuote { get; set; }
    public int PurchaseStockQuote { get; set; }
    public int AmountStockPurchasing { get; set; }
}
#endregion

public class ED_BusinessStockScreen : ED_ScreenOverlay {

    public Text Header;
    public Text RemainingStockItems;
    public Text MaximumStockItems;
    public Text RemainingStockItemsText;
    public Text MaximumStockItemsText;
    public Text StockCostHeader;
    public Text StockCost;

    [Header("TRANSLATSION")]
    public Text RemainingStock;
    public Text MaximumStock;
    public Text Description;
    public Text Buy;
    public Text Cancel;

    public CanvasGroup PurchasePanel;

    public AudioClip PurchaseStockSFX;

    /// <summary>
    /// Stays -1 until a GET succeeds. These five fields form the quote that PurchaseStock sends
    /// back unchanged.
    /// </summary>
    private int businessId = -1;
    private int remainingStock = 0;
    private int maxStock = 0;
    private int stockCost = 0;
    private int stockToPurchase = 0;

    /// <summary>
    /// Set only after a successful purchase and never cleared here, so every later back press on
    /// this instance triggers the BusinessMain refresh.
    /// </summary>
    private bool forceRefresh = false;


    #region "INIT"
    protected override void Awake() {
        base.Awake();

        Translations();
        
    }

    private void Translations() {
        RemainingStock.text = Language.Get("RemainingStock", "BUSINESS");
        MaximumStock.text = Language.Get("MaximumStock", "BUSINESS");
        Description.text = Language.Get("Description", "BUSINESS");
        Buy.text = Language.Get("Buy", "BUSINESS");
        Cancel.text = Language.Get("Cancel", "BUSINESS");
    }

    protected override void Start() {
        base.Start();
        // Placeholders stay visible until GetData's response fills them.
        RemainingStockItems.text = "-";
        MaximumStockItems.text = "-";
        RemainingStockItemsText.text = "";
        MaximumStockItemsText.text = "";

        GetData();
    }

    /// <summary>
    /// Hides and disables the panel so it cannot be pressed while the request is in flight. Only
    /// the response can make the panel visible again.
    /// </summary>
    public void GetData() {
        PurchasePanel.alpha = 0;
        PurchasePanel.interactable = false;
        Header.text = Language.Get("Loading", "BUSINESS");
        MainMenuBar.StartLoading();
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Stock/" + ED_GreedCityManager.SelectedBusiness.Id), HTTPMethods.Get, OnRequestGetDataFinished);
        ED_Helper.HttpInfoAuthorized(request, 2);
    }

    void OnRequestGetDataFinished(HTTPRequest originalRequest, HTTPResponse response) {
        // Loading ends before the null check, so the indicator stops even when no response
        // arrives. In that case the header stays on "Loading" and the panel stays hidden.
        FinishedLoading();

        if (response == null) return;

        if (response.IsSuccess) {
            try {
                StockV2 dataStock = JsonConvert.DeserializeObject<StockV2>(response.DataAsText);

                // The id is read from the global when the response arrives, not when the request
                // was sent.
                businessId = ED_GreedCityManager.SelectedBusiness.Id;
                remainingStock = dataStock.RemainingStock;
                maxStock = dataStock.StockQuantity;
                stockCost = dataStock.StockCost;
                stockToPurchase = dataStock.PurchaseStockQuantity;
                RemainingStockItems.text = remainingStock.ToString();
                MaximumStockItems.text = maxStock.ToString();
                // Example: a count of 1 gives "item", while 0 or 5 give "items".
                RemainingStockItemsText.text = remainingStock == 1 ? Language.Get("item", "BUSINESS") : Language.Get("items", "BUSINESS");
                MaximumStockItemsText.text = maxStock == 1 ? Language.Get("item", "BUSINESS") : Language.Get("items", "BUSINESS");
                // StockFor receives four arguments in order: quantity, its item word, cost and its
                // credit word. For example, 10 stock for 1 credit yields "items" and "credit".
                StockCost.text = string.Format(Language.Get("StockFor", "BUSINESS"), stockToPurchase, stockToPurchase == 1 ? Language.Get("item", "BUSINESS") : Language.Get("items", "BUSINESS"), stockCost, stockCost == 1 ? Language.Get("credit") : Language.Get("credits"));

                if (dataStock.isOwner) {
                    Header.text = Language.Get("PurchaseStock", "BUSINESS").ToUpper();
                    // An empty business shows the PurchaseStock wording; a partly stocked one
                    // shows ReStock.
                    if (dataStock.RemainingStock == 0) StockCostHeader.text = Language.Get("PurchaseStock", "BUSINESS");
                    else StockCostHeader.text = Language.Get("ReStock", "BUSINESS");
                    // The panel is offered only below maximum stock. At full stock, the check
                    // below overrides the header to AvailableStock.
                    if (dataStock.RemainingStock < dataStock.StockQuantity) {
                        PurchasePanel.alpha = 1;
                        PurchasePanel.interactable = true;
                    }
                    // Example: remaining 5 of maximum 5 leaves the panel hidden and replaces the
                    // PurchaseStock header with AvailableStock.
                    if (remainingStock == maxStock) Header.text = Language.Get("AvailableStock", "BUSINESS");
                }
                else {
                    // Non-owners only see the figures and never get the purchase panel.
                    Header.text = Language.Get("AvailableStock", "BUSINESS");
                    PurchasePanel.alpha = 0;
                    PurchasePanel.interactable = false;
                }
            }
            catch (Exception e) {
                // Parse or UI errors show the raw response body in a message box.
                Debug.Log("ERROR: " + e.Message);
                ED_Helper.ShowMessageBox("ERROR", response.DataAsText, "Ok");
            }
        }
        else {
            Debug.Log("RESPONSE: " + response.DataAsText);
            ED_Helper.ShowMessageBox(response.Message.ToUpper(), response.DataAsText, "Ok");
        }
    }
    #endregion

    #region "BUTTON PRESSES"
    /// <summary>
    /// Hiding the panel first stops a second press from sending a duplicate POST before the
    /// response.
    /// </summary>
    public void PurchaseStock() {
        PurchasePanel.alpha = 0;
        PurchasePanel.interactable = false;
        PurchaseStockV2 data = new PurchaseStockV2();
        data.BusinessId = businessId;
        data.PurchaseCreditsQuote = stockCost;
        data.PurchaseStockQuote = maxStock;
        data.AmountStockPurchasing = stockToPurchase;
        String json = JsonConvert.SerializeObject(data);
        Header.text = Language.Get("PurchasingStock", "BUSINESS");
        MainMenuBar.StartLoading();
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Stock/"), HTTPMethods.Post, OnRequestPurchaseStockFinished);
        ED_Helper.HttpInfoAuthorized(request, 2, json);
    }

    void OnRequestPurchaseStockFinished(HTTPRequest originalRequest, HTTPResponse response) {
        // Loading ends before the null check, matching the GET handler.
        FinishedLoading();

        if (response == null) return;

        if (response.IsSuccess) {
            ED_GreedCityManager.RefreshHomeScreen = true;
            ED_GreedCityManager.RefreshEmpireScreen = true;
            // Read by RefreshBusinessMainScreen when the user backs out.
            forceRefresh = true;
            // Needs an AudioSource component on the same GameObject.
            GetComponent<AudioSource>().PlayOneShot(PurchaseStockSFX);
            // Refetches so the counts update. The panel returns only if stock is still below
            // maximum.
            GetData();
        }
        else {
            Debug.Log("OnRequestPurchaseStockFinished: " + response.Message + Environment.NewLine + response.DataAsText);
            ED_Helper.ShowMessageBox(response.Message.ToUpper(), response.DataAsText, "Ok");
        }
    }
    #endregion

    #region "ON BACK PRESSED"
    public override void OnBackPressed() {
        base.OnBackPressed();
        // Runs after the base back handling and is a no-op unless a purchase succeeded.
        RefreshBusinessMainScreen();
    }

    // If stock was purchased, do a refresh on the business screens
    void RefreshBusinessMainScreen() {
        if (!forceRefresh) return;

        // Find the business main scene
        GameObject[] objGame = SceneManager.GetSceneByName("BusinessMain").GetRootGameObjects();
        // Scans the scene's root objects in order and refreshes only the first one that has an
        // ED_RefreshScene, then stops.
        for (int i = 0; i < objGame.Length; i++) {
            Debug.Log("LIST ITEM: " + objGame[i].name);
            ED_RefreshScene refreshScript = objGame[i].GetComponent<ED_RefreshScene>();
            if (refreshScript != null) {
                refreshScript.Refresh();
                break;
            }
        }
    }

    #endregion
}
