/*
 * Sells five consumable megaphone packs through Unity Purchasing and reports each completed
 * purchase to the game server. Start begins store setup once. The controller and extension
 * provider that the store returns in OnInitialized are kept in static fields, so every Purchaser
 * shares them, and buying is refused until both are set. BuyMegaphone maps an amount to a product
 * and starts the store purchase; the store then calls ProcessPurchase or OnPurchaseFailed.
 * ProcessPurchase starts DoPurchase on GameManager, which posts the transaction to the server,
 * shows an error box when no user data comes back, and then refreshes the user status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using LitJson;

public class Purchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController storeController;          // The Unity Purchasing system.
    private static IExtensionProvider extensionProvider;      // The store-specific Purchasing subsystems.

    /// <summary>
    /// Each product ID equals its store ID, and the same store ID is registered for both Google
    /// Play and the Apple App Store.
    /// </summary>
    private static string megaphone120_ProductID = "megap_120";
    private static string megaphone120_StoreID = "megap_120";
    private static string megaphone480_ProductID = "megap_480";
    private static string megaphone480_StoreID = "megap_480";
    private static string megaphone2200_ProductID = "megap_2200";
    private static string megaphone2200_StoreID = "megap_2200";
    private static string megaphone4600_ProductID = "megap_4600";
    private static string megaphone4600_StoreID = "megap_4600";
    private static string megaphone13000_ProductID = "megap_13000";
    private static string megaphone13000_StoreID = "megap_13000";

    // GooglePlayの公開鍵
    private static string GOOGLE_PLAY_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";


    /// <summary>
    /// The check on the static controller stops a second Purchaser from configuring the store
    /// again.
    /// </summary>
    void Start()
    {
        if (storeController == null)
        {
            InitializePurchasing();
        }
    }



    public void InitializePurchasing()
    {
        // すでに初期化済みなら終了
        if (IsInitialized())
        {
            return;
        }

        // 購入対象の情報をセット
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(GOOGLE_PLAY_PUBLIC_KEY);

        // All five products are Consumable, so each one can be bought again after it has been
        // processed.
        builder.AddProduct(megaphone120_ProductID, ProductType.Consumable, new IDs
        {
            { megaphone120_StoreID, GooglePlay.Name }, { megaphone120_StoreID, AppleAppStore.Name }
        });
        builder.AddProduct(megaphone480_ProductID, ProductType.Consumable, new IDs
        {
            { megaphone480_StoreID, GooglePlay.Name }, { megaphone480_StoreID, AppleAppStore.Name }
        });
        builder.AddProduct(megaphone2200_ProductID, ProductType.Consumable, new IDs
        {
            { megaphone2200_StoreID, GooglePlay.Name }, { megaphone2200_StoreID, AppleAppStore.Name }
        });
        builder.AddProduct(megaphone4600_ProductID, ProductType.Consumable, new IDs
        {
            { megaphone4600_StoreID, GooglePlay.Name }, { megaphone4600_StoreID, AppleAppStore.Name }
        });
        builder.AddProduct(megaphone13000_ProductID, ProductType.Consumable, new IDs
        {
            { megaphone13000_StoreID, GooglePlay.Name }, { megaphone13000_StoreID, AppleAppStore.Name }
        });

        // 初期化
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both fields must be set; OnInitialized is the only place that sets them.
    /// </summary>
    private bool IsInitialized()
    {
        return storeController != null && extensionProvider != null;
    }

    /// <summary>
    /// Only 120, 480, 2200, 4600 and 13000 match a product; any other amount does nothing, not even
    /// play the click sound.
    /// </summary>
    public void BuyMegaphone(int megaphone)
    {
        if (megaphone == 120)
        {
            BuyProductID(megaphone120_ProductID);
        }
        else if (megaphone == 480)
        {
            BuyProductID(megaphone480_ProductID);
        }
        else if (megaphone == 2200)
        {
            BuyProductID(megaphone2200_ProductID);
        }
        else if (megaphone == 4600)
        {
            BuyProductID(megaphone4600_ProductID);
        }
        else if (megaphone == 13000)
        {
            BuyProductID(megaphone13000_ProductID);
        }
    }

    private void BuyProductID(string productId)
    {
        // The sound plays before any check, so failed attempts play it too.
        AudioManager.Instance.PlayOK();

        try
        {
            if (IsInitialized())
            {
                Product product = storeController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // This call only starts the purchase; the outcome arrives later through
                    // ProcessPurchase or OnPurchaseFailed.
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            // Exceptions are logged and swallowed, so callers never receive an error.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is attempted only on iPhone and macOS players, and the callback only logs
        // whether the request succeeded.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Unity Purchasing calls this after Initialize succeeds; from then on IsInitialized returns
    /// true.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        storeController = controller;
        extensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Failure is only logged; the static fields stay unset, so a later Start or
        // InitializePurchasing call tries again.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Every product, recognised or not, gets Complete as soon as DoPurchase has started, without
    /// waiting for the server reply.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // IDs are compared ordinally, so the case must match exactly.
        if (String.Equals(args.purchasedProduct.definition.id, megaphone120_ProductID, StringComparison.Ordinal)
            || String.Equals(args.purchasedProduct.definition.id, megaphone480_ProductID, StringComparison.Ordinal)
            || String.Equals(args.purchasedProduct.definition.id, megaphone2200_ProductID, StringComparison.Ordinal)
            || String.Equals(args.purchasedProduct.definition.id, megaphone4600_ProductID, StringComparison.Ordinal)
            || String.Equals(args.purchasedProduct.definition.id, megaphone13000_ProductID, StringComparison.Ordinal)
            )
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The coroutine runs on GameManager rather than on this component, so its lifetime
            // follows GameManager's object rather than this Purchaser.
            GameManager.Instance.StartCoroutine(DoPurchase(args.purchasedProduct));
        }

        // 不明なアイテムなので無視
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        return PurchaseProcessingResult.Complete;
    }

    public IEnumerator DoPurchase(Product purchasedProduct)
    {
        // ポストパラメータ
        var param = new JsonData();
        // The metadata and the definition are sent as JSON strings nested inside the request, not
        // as objects.
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;
        param["product_id"] = purchasedProduct.definition.id;
        param["transaction_id"] = purchasedProduct.transactionID;
        param["metadata"] = JsonMapper.ToJson(purchasedProduct.metadata);
        param["definition"] = JsonMapper.ToJson(purchasedProduct.definition);
        yield return WebAPI.Instance.RequestApi("BuyMegaphone", param, false);

        var result = WebAPI.Instance.GetObject<UserData>();
        // A null UserData reply counts as failure: a message box shows the transaction ID,
        // metadata and definition and stays open until OK is clicked.
        if (result == null)
        {
            var msgbox = GameManager.Instance.CreateMessageBox();
            msgbox.Open("決済に失敗しました。\nTransactionID:" + param["transaction_id"] + "\nMetadata" + param["metadata"] + "\nDefinition" + param["definition"], MessageBox.Buttons.OK);
            yield return msgbox.WaitClick();
            Destroy(msgbox.gameObject);
        }

        // 状態を再取得
        yield return UserManager.Instance.SyncUserStatus();
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific ID rather than the product ID.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

}
