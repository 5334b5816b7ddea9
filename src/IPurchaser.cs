/*
 * Wraps Unity IAP as the store listener for five consumable products. Awake publishes the
 * component on Game.main.IAP and starts asynchronous initialization, and OnInitialized stores the
 * controller and extension provider that isInitialized checks. BuyProduct shows the loading
 * indicator, sets isPurchaseInProgress and starts the store purchase. The store then calls
 * ProcessPurchase or OnPurchaseFailed, which clear the flag, hide loading and pass the outcome to
 * Game.main.QueueNetData under code 2 or 3.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using SimpleJSON;

public class IPurchaser : MonoBehaviour, IStoreListener
{
    private IExtensionProvider storeExtensionProvider;

    public IStoreController storeController { get; private set; }

    public const string SKU_1 = "ftn.iap1";
    public const string SKU_2 = "ftn.iap2";
    public const string SKU_3 = "ftn.iap3";
    public const string SKU_4 = "ftn.iap4";
    public const string SKU_5 = "ftn.iap5";
    /// <summary>
    /// The same catalogue is registered with the store at initialization and matched in
    /// ProcessPurchase, so a SKU added here is both offered and accepted.
    /// </summary>
    static Dictionary<string, ProductType> dictProduct = new Dictionary<string, ProductType>() 
    { 
        { SKU_1, ProductType.Consumable },
        { SKU_2, ProductType.Consumable },
        { SKU_3, ProductType.Consumable },
        { SKU_4, ProductType.Consumable },
        { SKU_5, ProductType.Consumable } 
    };

    public bool isPurchaseInProgress { get; private set; }

    private void InitializePurchasing()
    {
        if (isInitialized)
            return;
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        foreach (var item in dictProduct)
            builder.AddProduct(item.Key, item.Value);

        // Returns at once; the result comes back through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool isInitialized
    {
        // Both are set together only in OnInitialized, so this stays false after a failed
        // initialization.
        get { return storeController != null && storeExtensionProvider != null; }
    }

    public void BuyProduct(Product product)
    {
        if (isInitialized)
        {
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("IAP Purchasing product asychronously: '{0}'", product.definition.id));
                // Loading is shown before the request and is hidden again only by ProcessPurchase
                // or OnPurchaseFailed.
                Game.main.netHandler.ShowLoadingNow();
                isPurchaseInProgress = true;
                storeController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("IAP BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase.");
                Toast.Show("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase.");
            }
        }
        else
        {
            // Unlike the unavailable-product case, this path only logs and shows no toast.
            Debug.Log("IAP BuyProductID FAIL. Not initialized.");
        }
    }

    public void BuyProduct(string productId)
    {
        // Stays null while the store is not ready, which routes the call to the not-initialized
        // branch; an unknown id makes WithID return null and takes the toast branch.
        Product product = null;
        if (isInitialized)
        {
            product = storeController.products.WithID(productId);
        }

        BuyProduct(product);
    }

    public void RestorePurchases()
    {
        if (!isInitialized)
        {
            Debug.Log("IAP RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is only wired for Apple platforms; restored transactions arrive through
        // ProcessPurchase like new ones.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("IAP RestorePurchases started ...");

            var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("IAP RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("IAP RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP OnInitialized: PASS");
        storeController = controller;
        storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logs, so storeController stays null and every later buy or restore call ends in its
        // not-initialized branch.
        Debug.Log("IAP OnInitializeFailed InitializationFailureReason: " + error);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("IAP OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        isPurchaseInProgress = false;
        Game.main.netHandler.HideLoading();
        Game.main.QueueNetData(3, product.definition.id);
    }

    // chi xu ly khi purchase success
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Cleared first so the flag drops whether or not the product is recognised below.
        isPurchaseInProgress = false;

        // A consumable product has been purchased by this user.
        string productId = e.purchasedProduct.definition.id;

        var validPurchase = false;
        Game.main.netHandler.HideLoading();
        foreach (var kvp in dictProduct)
        {
            if (string.Equals(productId, kvp.Key, System.StringComparison.Ordinal))
            {
                Debug.Log(string.Format("IAP Process Purchase: PASS. Product: '{0}'", productId));
               
                string purchaseToken = "";

                // The receipt is nested JSON: the outer object's Payload is a JSON string whose
                // json field is another JSON string, and purchaseToken is read from that innermost
                // object.
                var json = JSON.Parse(JSON.Parse(JSON.Parse(e.purchasedProduct.receipt)["Payload"].Value)["json"].Value);
                purchaseToken = json["purchaseToken"].Value;
                validPurchase = true;
                // Sends product id and token together under code 2; the break stops at the first
                // match, since dictionary keys are unique.
                Game.main.QueueNetData(2, new string[] { productId, purchaseToken });
                //confirm with server
                break;
            }
        }

        // An id outside dictProduct is reported under code 3, the same code OnPurchaseFailed uses.
        if (!validPurchase)
        {
            Debug.Log(string.Format("IAP Process Purchase: FAIL. Unrecognized product: '{0}'", productId));
            Game.main.QueueNetData(3, productId);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    void Awake()
    {
        Game.main.IAP = this;

        if (storeController == null)
        {
            InitializePurchasing();
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
