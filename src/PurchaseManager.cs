/*
 * Registers three coin-pack product IDs with the iOS in-app purchase manager, hooks static
 * callbacks and loads the store once per launch. The Purchase methods only start a purchase, and
 * the result arrives later in OnTransactionComplete. That callback credits coins through
 * UnlockProducts on the Purchased or Restored state and closes the confirmation panel on Deferred
 * or Failed. OnStoreKitInitComplete shows the coin button only when the store has loaded,
 * purchases are enabled in the CSV settings and the network is reachable. The callbacks are static
 * and reach the UI through ShopScript.Instance, so a shop instance must exist when they fire.
 */
using UnityEngine;

/// <summary>
/// 課金アイテム情報を管理する
/// </summary>
public class PurchaseManager : SingletonMonoBehaviour<PurchaseManager>
{
  public const string PRODUCT_ID_COIN5000 = "net.mivanix.ojipockle2.5000coin";
  public const string PRODUCT_ID_COIN28000 = "net.mivanix.ojipockle2.28000coin";
  public const string PRODUCT_ID_COIN60000 = "net.mivanix.ojipockle2.60000coin";

  /// <summary>
  /// The flag is static, so a later instance's Awake skips registration; registering twice would
  /// attach the handlers twice and credit each transaction twice.
  /// </summary>
  private static bool IsInitialized = false;

  private void Awake()
  {
    Initialize();
  }
  public static void Initialize()
  {
    // The products and callbacks are registered and the store is loaded once per launch.
    if (!IsInitialized)
    {
      IOSInAppPurchaseManager.Instance.AddProductId(PRODUCT_ID_COIN5000);
      IOSInAppPurchaseManager.Instance.AddProductId(PRODUCT_ID_COIN28000);
      IOSInAppPurchaseManager.Instance.AddProductId(PRODUCT_ID_COIN60000);

      IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
      IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;

      IsInitialized = true;

      IOSInAppPurchaseManager.Instance.LoadStore();
    }
  }

  /// <summary>
  /// This only starts the store flow, and coins are added later by the transaction callback, not
  /// here.
  /// </summary>
  public void PurchaseCoin5000()
  {
    IOSInAppPurchaseManager.Instance.BuyProduct(PRODUCT_ID_COIN5000);
  }

  public void PurchaseCoin28000()
  {
    IOSInAppPurchaseManager.Instance.BuyProduct(PRODUCT_ID_COIN28000);
  }

  public void PurchaseCoin60000()
  {
    IOSInAppPurchaseManager.Instance.BuyProduct(PRODUCT_ID_COIN60000);
  }

  /// <summary>
  /// Unlocks the purchased coin pack.
  /// </summary>
  private static void UnlockProducts(string productIdentifier)
  {
    // An unknown identifier matches no case, so no coins are added, but the coin text below is
    // still refreshed.
    switch (productIdentifier)
    {
      case PRODUCT_ID_COIN5000:
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
        // Each case plays the coin sound, adds its amount, shows the confirmation popup and sends
        // an analytics event tagged with the stored MY_CODE value.
        DataManager.Instance.AddCoin(5000);
        ShopScript.Instance.purchaseComfirmPopupBG.SetActive(true);
        ShopScript.Instance.purchaseComfirmBtnOK.SetActive(true);
        ShopScript.Instance.purchaseComfirmText.text = "おじコインが 5000枚\n追加されたぞい！\nどうもありがとうございますのじゃ！";
        AnalyticsManager.Instance.SendEvent("PurchaseUser_Android", PlayerPrefs.GetString("MY_CODE"), "5000Coin", 1);
        break;
      case PRODUCT_ID_COIN28000:
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
        DataManager.Instance.AddCoin(28000);
        ShopScript.Instance.purchaseComfirmPopupBG.SetActive(true);
        ShopScript.Instance.purchaseComfirmBtnOK.SetActive(true);
        ShopScript.Instance.purchaseComfirmText.text = "おじコインが 28000枚\n追加されたぞい！\nどうもありがとうございますのじゃ！";
        AnalyticsManager.Instance.SendEvent("PurchaseUser_Android", PlayerPrefs.GetString("MY_CODE"), "28000Coin", 1);
        break;
      case PRODUCT_ID_COIN60000:
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_coin);
        DataManager.Instance.AddCoin(60000);
        ShopScript.Instance.purchaseComfirmPopupBG.SetActive(true);
        ShopScript.Instance.purchaseComfirmBtnOK.SetActive(true);
        ShopScript.Instance.purchaseComfirmText.text = "おじコインが 60000枚\n追加されたぞい！\nどうもありがとうございますのじゃ！";
        AnalyticsManager.Instance.SendEvent("PurchaseUser_Android", PlayerPrefs.GetString("MY_CODE"), "60000Coin", 1);
        break;
    }

    // The displayed total is read back from DataManager after any credit.
    ShopScript.Instance.coinText.text = DataManager.Instance.myCoin + "";
  }

  /// <summary>
  /// Reports the status of Store Kit initialization.
  /// </summary>
  /// <param name="result">Result.</param>
  private static void OnStoreKitInitComplete(ISN_Result result)
  {
    if (result.IsSucceeded)
    {
      DebugManager.Log("StoreKit Init Succeeded Available products count: " + IOSInAppPurchaseManager.Instance.Products.Count);
      // If the store is not loaded, purchases are disabled or the device is offline, the button
      // keeps its current state; only the failure branch hides it explicitly.
      if (IOSInAppPurchaseManager.Instance.IsStoreLoaded && CSVManager.Instance.isEnableInAppPurchase)
      {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
          ShopScript.Instance.btnPurchaseCoin.SetActive(true);
        }
      }
    }
    else
    {
      DebugManager.Log("Error code: " + result.Error.Code + "\n"
          + "Error description:" + result.Error.Description);

      ShopScript.Instance.btnPurchaseCoin.SetActive(false);
    }
  }

  /// <summary>
  /// Reports transaction result.
  /// </summary>
  /// <param name="result">Result.</param>
  private static void OnTransactionComplete(IOSStoreKitResult result)
  {
    DebugManager.Log("OnTransactionComplete: " + result.ProductIdentifier);
    DebugManager.Log("OnTransactionComplete: state: " + result.State.ToString());

    switch (result.State)
    {
      // Restored shares the Purchased branch, so a restored transaction credits the coins again.
      case InAppPurchaseState.Purchased:
      case InAppPurchaseState.Restored:
        UnlockProducts(result.ProductIdentifier);
        break;

      // Deferred and Failed both close the panel without crediting, and any other state is only
      // logged.
      case InAppPurchaseState.Deferred:
        ShopScript.Instance.purchaseComfirmPanel.SetActive(false);
        DebugManager.Log("InAppPurchaseState.Deferred");
        break;

      case InAppPurchaseState.Failed:
        DebugManager.Log("Transaction failed with error, code: " + result.Error.Code);
        DebugManager.Log("Transaction failed with error, description: " + result.Error.Description);

        ShopScript.Instance.purchaseComfirmPanel.SetActive(false);
        break;
    }
  }
}
