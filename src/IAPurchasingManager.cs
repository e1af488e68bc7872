using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store: sells the products below through the platform's billing. A paid purchase is handed
/// back to the PurchaseButton that started it, which saves it on the server; the server's answer
/// grants it here. PlayerOwnedPurchases holds what the player owns, as loaded from the server.
/// </summary>
public class IAPurchasingManager : MonoBehaviour, IStoreListener
{
    public const string ad_removal = "ad_removal";
    public const string time_unlimited = "time_unlimited";
    public const string hand_auto = "hand_auto";
    public const string hand_swipe = "hand_swipe";
    public const string hand_turbo = "hand_turbo";
    public const string multiplier_damage = "multiplier_damage";
    public const string multiplier_gold = "multiplier_gold";
    public const string multiplier_gem = "multiplier_gem";
    public const string multiplier_wood = "multiplier_wood";
    public const string multiplier_crystal = "multiplier_crystal";
    public const string pet_small = "pet_small";
    public const string pet_large = "pet_large";

    private static readonly string[] products =
    {
        ad_removal, time_unlimited, hand_auto, hand_swipe, hand_turbo, multiplier_damage, multiplier_gold,
        multiplier_gem, multiplier_wood, multiplier_crystal, pet_small, pet_large
    };

    public List<string> PlayerOwnedPurchases = new List<string>();

    // Bundles that come with equipment: product id to the tier of each item it gives.
    public Dictionary<string, List<int>> EquipmentInBundles = new Dictionary<string, List<int>>();

    private IStoreController storeController;
    private PurchaseButton purchasingButton;

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in products)
        {
            builder.AddProduct(id, ProductType.NonConsumable);
        }
        foreach (string id in EquipmentInBundles.Keys)
        {
            builder.AddProduct(id, ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId, PurchaseButton button)
    {
        if (storeController == null)
        {
            Debug.LogError("BuyProductID failed: the store is not initialized");
            return;
        }

        Product product = storeController.products.WithID(productId);
        if (product == null || !product.availableToPurchase)
        {
            Debug.LogError("BuyProductID failed: " + productId + " is not for sale");
            return;
        }

        purchasingButton = button;
        storeController.InitiatePurchase(product);
    }

    /// <summary>
    /// Called when the server has saved the purchase: the player owns it from now on, and a bundle's
    /// equipment drops into the backpack.
    /// </summary>
    public void GrantPurchase(string purchaseId)
    {
        if (!PlayerOwnedPurchases.Contains(purchaseId))
        {
            PlayerOwnedPurchases.Add(purchaseId);
        }

        if (EquipmentInBundles.ContainsKey(purchaseId))
        {
            foreach (int tier in EquipmentInBundles[purchaseId])
            {
                ApplicationManager.instance.serverManager.DropSpecificTierItem(tier, ApplicationManager.instance.gameManager.itemManager.OnGetItemDrop);
            }
        }

        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.PurchaseGranted);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (purchasingButton != null && purchasingButton.purchaseId == args.purchasedProduct.definition.id)
        {
            purchasingButton.PurchaseComplete();
        }
        purchasingButton = null;
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogError("Purchase of " + product.definition.id + " failed: " + failureReason);
        ApplicationManager.instance.gameManager.uiManager.ShowError(ApplicationManager.instance.localizationManager.GetLocalizedValue("purchase_failed"));
        purchasingButton = null;
    }
}
