/*
 * Store screen that loads the catalog from the server and runs the purchase flow. Start fetches
 * StoreInfoV2. If the shared static IAP listener is not initialized, it registers every item with
 * a ProductId as a consumable and initializes purchasing; otherwise it passes the items straight
 * to Scroller, as PopulateData also does. PurchaseItem records the chosen item, and
 * ReservePurchase posts a pending record and starts the platform purchase once the server accepts
 * it. FinalizePurchaseOnGC posts the receipt and calls ConfirmPurchase on the listener only after
 * the server accepts it. BusyPurchasing locks input around each step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Firebase.Analytics;
using BestHTTP;
using Newtonsoft.Json;
using System;

public class ED_Store : ED_ScreenV2
{
    public ED_StoreScroller Scroller;
    public Sprite MicroPack;
    public Color MicroPackColor;

    public Sprite BoosterPack;
    public Color BoosterPackColor;

    public Sprite PowerPack;
    public Color PowerPackColor;

    public Sprite ElitePack;
    public Color ElitePackColor;

    public Sprite BigCardPack;
    public Color BigCardPackColor;

    public Sprite MegaPack;
    public Color MegaPackColor;

    public Sprite EpicDiamondPack;
    public Color EpicDiamondPackColor;

    public Sprite BigSpenderPack;
    public Color BigSpenderPackColor;

    public Text Message;

    public CanvasGroup DarkCanvas;

    public Transform BackButton;

    /// <summary>
    /// Static and shared by every store screen instance, so Awake creates it only the first time.
    /// </summary>
    public static ED_IAPStoreListener Instance;
    /// <summary>
    /// Null until Start's request succeeds, so PopulateData called before then passes null to the
    /// scroller.
    /// </summary>
    private StoreInfoV2 items;
    /// <summary>
    /// Set by PurchaseItem and serialized into the reservation, so PurchaseItem must run before
    /// ReservePurchase.
    /// </summary>
    private StoreItemsV2 selectedStoreItem;

    protected override void Awake()
    {
        base.Awake();
        Scroller.Screen = this;
        if (Instance == null)
        {
            Instance = new ED_IAPStoreListener();
        }

    }

    protected override void Start()
    {
        base.Start();

        ScreenData = new ScreenStack() { Screen = ScreenName.Store };

        // An empty alias is replaced with a fixed alias and player Id 3.
        if (string.IsNullOrEmpty(ED_GreedCityManager.SelectedPlayer.Alias))
        {
            ED_GreedCityManager.SelectedPlayer.Alias = "DemoPlayer01";
            ED_GreedCityManager.SelectedPlayer.Id = 3;

        }
        // With nothing on the screen stack there is no screen to return to, so the back button is
        // hidden.
        if (ED_GreedCityManager.ScreenStack.Count == 0) { BackButton.gameObject.SetActive(false); }

        int id = 3;

        BestHTTP.HTTPRequest api = new BestHTTP.HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Transaction/" + id), HTTPMethods.Get, (req, response) =>
        {
            // A null response leaves the screen unpopulated and shows no message.
            if (response == null) return;

            if (response.IsSuccess)
            {
                items = JsonConvert.DeserializeObject<StoreInfoV2>(response.DataAsText);

                // IAP setup happens only once, using the products from this first catalog
                // response.
                if (!(Instance.IsInitialized()))
                {
                    Debug.Log("Not yet Initialized");
                    var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

                    foreach (StoreItemsV2 item in items.Items)
                    {
                        // Items without a ProductId cannot be registered with the builder, so they
                        // are skipped.
                        if (string.IsNullOrEmpty(item.ProductId))
                            continue;

                        builder.AddProduct(item.ProductId, ProductType.Consumable);
                    }

                    Instance.InitializeIAP(builder);
                }
                else
                {
                    Scroller.GetFromServer(items);
                }
            }
        });

        ED_Helper.HttpInfoAuthorized(api, 3);
        FirebaseAnalytics.SetCurrentScreen("Store", "Store Screen");
    }

    public void PopulateData()
    {
        Scroller.GetFromServer(items);
    }

    public void PurchaseItem(Product product, StoreItemsV2 storeItem)
    {
        selectedStoreItem = storeItem;

        ReservePurchase(product);
    }

    public void BusyPurchasing(bool isTrue)
    {
        // True dims the screen with DarkCanvas and blocks input; false undoes this and also ends
        // both loading indicators.
        if (isTrue)
        {
            MainMenuBar.StartLoading();
            CanvasGroup.interactable = false;
            DarkCanvas.gameObject.SetActive(true);
        }
        else
        {
            CanvasGroup.interactable = true;
            DarkCanvas.gameObject.SetActive(false);
            MainMenuBar.EndLoading();
            EndLoading();
        }
    }

    public void ReservePurchase(Product selectedProduct)
    {
        // Busy state starts before the request, and the null-response, failed and uninitialized
        // branches clear it.
        BusyPurchasing(true);
        PurchasePendingV2 pend = new PurchasePendingV2();

        // Each reservation gets a fresh Guid.
        pend.Guid = Guid.NewGuid();
        pend.StoreItem = selectedStoreItem;
        pend.PlatformId = 3;

        string payLoad = JsonConvert.SerializeObject(pend);

        BestHTTP.HTTPRequest api = new BestHTTP.HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Transaction/"), HTTPMethods.Post,
         (req, response) =>
        {
            if (response == null)
            {
                BusyPurchasing(false);
                return;
            }


            if (response.IsSuccess)
            {
                Debug.Log("Reserve Purchase: Success");

                // Attempt Purchase
                if (Instance.IsInitialized())
                {
                    // The platform purchase only starts for a non-null product marked
                    // availableToPurchase.
                    if (selectedProduct != null && selectedProduct.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", selectedProduct.definition.id));
                        Instance.BeginPurchase(selectedProduct);
                    }

                }
                else
                {
                    BusyPurchasing(false);
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                    ED_Helper.ShowMessageBox("Purchase()", "BuyProductID FAIL. Not initialized", "Ok");
                }
            }
            else
            {
                BusyPurchasing(false);
                Debug.Log("OnPurchaseRequestFinished FAIELD");
                ED_Helper.ShowMessageBox("Unable to Purchase", "Issue connecting to the Greed City Servers: " + response.Message, "Ok");
            }

        });

        ED_Helper.HttpInfoAuthorized(api, 3, payLoad);

    }

    public void FinalizePurchaseOnGC(Product purchasedProduct)
    {
        Debug.Log(string.Format("ProcessPurchase PASS ProductID: {0} - Receipt: {1}", purchasedProduct.definition.id, purchasedProduct.receipt));

        PurchaseTransV2 trans = new PurchaseTransV2();
        // Sends the platform's store-specific id rather than definition.id.
        trans.ProductId = purchasedProduct.definition.storeSpecificId;
        trans.Guid = Guid.NewGuid();
        trans.Receipt = purchasedProduct.receipt;
        trans.PlatformId = 3;

        Debug.Log("PurchaseOnGreedCityDB");
        string x = JsonConvert.SerializeObject(trans);

        BestHTTP.HTTPRequest api = new BestHTTP.HTTPRequest(new Uri(ED_Globals.GreedURL +  "API/TransactionConfirm/"), HTTPMethods.Post, (req, response) =>
        {
            // The callback sets busy again, and each branch below clears it.
            BusyPurchasing(true);
            if (response == null)
            {
                BusyPurchasing(false);
                return;
            }


            if (response.IsSuccess)
            {
                // The purchase is confirmed with the listener only after the server has accepted
                // the receipt.
                Instance.ConfirmPurchase(purchasedProduct);
                ED_GreedCityManager.RefreshHomeScreen = true;
                Debug.Log("Purchase A Success");
                BusyPurchasing(false);
            }
            else
            {
                BusyPurchasing(false);
                Debug.Log("Purchase Failed on GC: " + response.StatusCode);
                // With no body or no message, a generic box shows the status code. Otherwise a 403
                // goes to the PurchaseFraud screen, and any other status shows the body as the
                // title and the message as the text.
                if (string.IsNullOrEmpty(response.DataAsText) || string.IsNullOrEmpty(response.Message))
                    ED_Helper.ShowMessageBox("PURCHASE FAILED", "Purchase Failed on GC: " + response.StatusCode, "Ok");
                else
                {
                    if (response.StatusCode == 403)
                        GoToScreen(ScreenName.PurchaseFraud, true);
                    else
                        ED_Helper.ShowMessageBox(response.DataAsText, response.Message, "Ok");
                }
            }
        });

        ED_Helper.HttpInfoAuthorized(api, 3, x);
    }
}
