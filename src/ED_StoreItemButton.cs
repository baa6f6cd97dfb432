/*
 * Sends clicks to Store.PurchaseItem; productId and storeItem are read at click time, so they may
 * be assigned after Awake.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ED_StoreItemButton : MonoBehaviour
{
    public Button Button;
    public ED_Store Store;

    [HideInInspector]
    public Product productId;
    [HideInInspector]
    public StoreItemsV2 storeItem;

    private void Awake()
    {
        Button.onClick.AddListener(delegate { Store.PurchaseItem(productId, storeItem); });
    }
}
