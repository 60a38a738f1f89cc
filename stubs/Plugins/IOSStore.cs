// Stand-in for the iOS store part of the native plugin (IOSInAppPurchaseManager, ISN_Result,
// IOSStoreKitResult): reaches no store. It answers on a later frame, as a store does: the store
// never loads and has no products, and a purchase is failed and unpaid unless a test's own call has
// set purchaseState.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IOSInAppPurchaseManager : MonoBehaviour
{
	public static event Action<ISN_Result> OnStoreKitInitComplete;
	public static event Action<IOSStoreKitResult> OnTransactionComplete;

	static IOSInAppPurchaseManager instance;

	// the plugin's own object, kept across scenes
	public static IOSInAppPurchaseManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("IOSInAppPurchaseManager").AddComponent<IOSInAppPurchaseManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public List<string> Products = new List<string>();
	public bool IsStoreLoaded;
	// the state the next purchases answer with
	public InAppPurchaseState purchaseState = InAppPurchaseState.Failed;

	public void AddProductId(string productId)
	{
	}

	public void LoadStore()
	{
		StartCoroutine(Answer(() => { if (OnStoreKitInitComplete != null) OnStoreKitInitComplete(new ISN_Result()); }));
	}

	public void BuyProduct(string productId)
	{
		var result = new IOSStoreKitResult(productId) { State = purchaseState };
		StartCoroutine(Answer(() => { if (OnTransactionComplete != null) OnTransactionComplete(result); }));
	}

	IEnumerator Answer(Action answer)
	{
		yield return null;
		answer();
	}
}

public class ISN_Error
{
	public int Code;
	public string Description;

	public ISN_Error(int code, string description)
	{
		Code = code;
		Description = description;
	}
}

public class ISN_Result
{
	public bool IsSucceeded;
	public ISN_Error Error = new ISN_Error(1, "Store not available");
}

public class IOSStoreKitResult
{
	public string ProductIdentifier;
	public InAppPurchaseState State = InAppPurchaseState.Failed;
	public ISN_Error Error = new ISN_Error(1, "Not paid");

	public IOSStoreKitResult(string productIdentifier)
	{
		ProductIdentifier = productIdentifier;
	}
}
