// Stand-in for the iOS store part of the native plugin (IOSInAppPurchaseManager, ISN_Result,
// IOSStoreKitResult): the store never loads and has no products; a result is failed and unpaid
// unless whoever builds it says otherwise.
using System.Collections.Generic;

public class IOSInAppPurchaseManager
{
	static IOSInAppPurchaseManager instance;

	public static IOSInAppPurchaseManager Instance
	{
		get
		{
			if (instance == null) instance = new IOSInAppPurchaseManager();
			return instance;
		}
	}

	public List<string> Products = new List<string>();
	public bool IsStoreLoaded;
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
