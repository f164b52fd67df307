using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>The game's in-app purchases over Unity IAP: the products are the dollar ids of ConfigPurchase.</summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public static Purchaser instance;

    public static IStoreController m_StoreController;

    private Action<bool> callbackBuy;

    private void Awake()
    {
        instance = this;
    }

    private IEnumerator Start()
    {
        yield return new WaitUntil(() => ConfigManager.configPurchase != null);
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (ConfigPurchaseRecord record in ConfigManager.configPurchase.records)
        {
            if (!string.IsNullOrEmpty(record.pay_dolla_id))
            {
                builder.AddProduct(record.pay_dolla_id, ProductType.Consumable);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyConsumable(string productId, Action<bool> callback)
    {
        Product product = m_StoreController?.products.WithID(productId);
        if (product == null || !product.availableToPurchase)
        {
            Debug.Log("BuyConsumable: product not found or not available: " + productId);
            callback(false);
            return;
        }
        callbackBuy = callback;
        m_StoreController.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase: " + args.purchasedProduct.definition.id);
        callbackBuy?.Invoke(true);
        callbackBuy = null;
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("OnPurchaseFailed: " + product.definition.id + ", " + failureReason);
        callbackBuy?.Invoke(false);
        callbackBuy = null;
    }
}
