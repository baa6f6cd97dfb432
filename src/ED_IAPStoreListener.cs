/*
 * Acts as the Unity IAP listener. InitializeIAP hands this object to UnityPurchasing, and the
 * OnInitialized callback keeps the controller and extension provider in static fields before
 * telling the ED_Store on the GameObject named "Store" to populate its data. A purchase runs from
 * BeginPurchase to the ProcessPurchase callback, which passes the product to
 * ED_Store.FinalizePurchaseOnGC. The transaction is left pending until ConfirmPurchase is called.
 * Failure callbacks show a message box and clear the store's busy state. The ED_Store reference is
 * looked up by name on first need and then cached.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
//-------------------------------------------------------------------------------------------------
public class ED_IAPStoreListener : IStoreListener
{
    public delegate void ProcessedPurchaseHandler(Product purchasedProduct);

    //sets the store that will be used for initializing and purchasing
    public static IStoreController storeController;

    // Reference to store-specific Purchasing subsystems
    public static IExtensionProvider StoreExtensionProvider;

    //sets the product that will be used for purchases
    public static Product selectedProduct;
    /// <summary>
    /// Gives read-only access to the static controller, so every instance sees the controller from
    /// the last successful initialization.
    /// </summary>
    public IStoreController StoreController
    {
        get
        {
            return storeController;
        }
    }

    /*===============================================================================================*/
    ED_Store store;

    /*===============================================================================================*/
    public void InitializeIAP(ConfigurationBuilder builder)
    {
        // Initialization is asynchronous: the outcome arrives later through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /*===============================================================================================*/
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // Both values are stored so that IsInitialized, which needs both to be non-null, turns
        // true.
        storeController = controller;
        StoreExtensionProvider = extensions;

        // Needs an active GameObject named "Store" that carries an ED_Store component.
        if (store == null)
            store = GameObject.Find("Store").GetComponent<ED_Store>();

        store.PopulateData();
    }

    /*===============================================================================================*/
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        ED_Helper.ShowMessageBox("STORE CLOSED", "The store is currently closed, please try again later. " + Environment.NewLine + error, "Ok");

        if (store == null)
            store = GameObject.Find("Store").GetComponent<ED_Store>();

        // Clears the busy state so the store UI can take input again after a failed start.
        store.BusyPurchasing(false);
    }

    /*===============================================================================================*/
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {    
        ED_Helper.ShowMessageBox("Purchase Failed", string.Format("Product: '{0}', PurchaseFailureReason: {1}", i.definition.storeSpecificId, p), "Ok");
        if (store == null)
            store = GameObject.Find("Store").GetComponent<ED_Store>();
        store.BusyPurchasing(false);
    }

    /*===============================================================================================*/
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("ProcessPurchase: " + e.purchasedProduct.receipt);         		

        // Accepts the product only when its id matches its store-specific id exactly, with
        // ordinal, case-sensitive comparison.
        if (string.Equals(e.purchasedProduct.definition.id, e.purchasedProduct.definition.storeSpecificId, StringComparison.Ordinal))
        {
            if (store == null)
                store = GameObject.Find("Store").GetComponent<ED_Store>();

            store.FinalizePurchaseOnGC(e.purchasedProduct);

            // Remembered in a static field so it can be read after this callback returns.
            selectedProduct = e.purchasedProduct;
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", e.purchasedProduct.definition.id));
            ED_Helper.ShowMessageBox("ProcessPurchase()", string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", e.purchasedProduct.definition.id), "Ok");
            store.BusyPurchasing(false);
        }
        // Both branches return Pending, so Unity IAP keeps the transaction open until
        // ConfirmPendingPurchase is called through ConfirmPurchase.
        return PurchaseProcessingResult.Pending;
    }

    /*===============================================================================================*/
    public void BeginPurchase(Product product)
    {
        Debug.Log("BEGIN PURCHASE: " + product.receipt);

        // Needs a successful initialization first. The result comes back through ProcessPurchase
        // or OnPurchaseFailed.
        storeController.InitiatePurchase(product);
    }

    /*===============================================================================================*/
    public void ConfirmPurchase(Product product)
    {
        Debug.Log("CONFIRM PURCHASE: " + product.receipt);
        // Ends the transaction that ProcessPurchase left pending.
        storeController.ConfirmPendingPurchase(product);
    }

    /*===============================================================================================*/
    public bool IsInitialized()
    {
        return storeController != null && StoreExtensionProvider != null;
    }

    /*===============================================================================================*/
    public void RestorePurchases()
    {
        if (store == null)
            store = GameObject.Find("Store").GetComponent<ED_Store>();

        // The busy state is set before any checks, and each exit path below clears it again.
        store.BusyPurchasing(true);

         Debug.Log("RestorePurcases");

        ED_Helper.ShowMessageBox("RestorePurchases", "RestorePurchases", "Ok");

        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            ED_Helper.ShowMessageBox("RestorePurcases", "RestorePurchases FAIL. Not initialized", "Ok");
            store.BusyPurchasing(false);
            return;
        }

        // Restoring is attempted only on iOS, through the Apple extension. Restored products are
        // delivered again through ProcessPurchase, and the callback receives only the overall
        // result.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {           
            Debug.Log("RestorePurchases started ...");
            var apple = StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
            
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                ED_Helper.ShowMessageBox("RestorePurcases", "RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.", "Ok");
                store.BusyPurchasing(false);
            });
        }
        else
        {
            // On other platforms nothing is restored; the busy state is just cleared.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            store.BusyPurchasing(false);
        }        
    }

}
