// Stand-in for the store's native billing plug-in (PaymentPlugin). It answers unpaid: purchases
// cannot be made, nothing is in progress, no transaction, no receipt, no error. Only a test may
// change that, through the Test* members, which no game code calls.
using System.Collections.Generic;
using System.Linq;

public static class PaymentPlugin
{
	static bool canMakePurchases;
	static bool testMode;
	static readonly List<KeyValuePair<string, string>> receipts = new List<KeyValuePair<string, string>>();

	public static void TestSetCanMakePurchases(bool value) { canMakePurchases = value; }
	public static void TestAddReceipt(string transactionId, string receipt) { receipts.Add(new KeyValuePair<string, string>(transactionId, receipt)); }
	public static void TestReset() { canMakePurchases = false; testMode = false; receipts.Clear(); }

	public static void Initialize(int gameId, string base64EncodedPublicKey) { }
	public static void SetupInAppPurchaseManager() { }
	public static void ReleaseInAppPurchaseManager() { }

	public static bool CanMakePurchases() { return canMakePurchases; }
	public static bool IsPurchaseProcessing() { return false; }
	public static bool IsPaymenting() { return false; }

	public static int GetTransactionCount() { return receipts.Count; }
	public static string[] GetTransactionIds() { return receipts.Select(c => c.Key).ToArray(); }
	public static int GetReceiptListSize() { return receipts.Count; }
	public static string GetReceiptListAtIndex_TransactionId(int index) { return receipts[index].Key; }
	public static string GetReceiptListAtIndex_ReceiptStr(int index) { return receipts[index].Value; }

	public static bool FinishTransaction(string transactionId) { return receipts.RemoveAll(c => c.Key == transactionId) > 0; }

	// A request is accepted only when a test allowed purchases; it never completes by itself.
	public static bool RequestProductData(string productId) { return canMakePurchases; }
	public static bool RequestProductDetails(string[] productIds) { return canMakePurchases; }

	public static bool IsPurchaseLastError() { return false; }
	public static bool IsPurchaseLastCancel() { return false; }
	public static bool IsPurchaseLastDeferred() { return false; }
	public static bool ClearPurchaseLastError() { return true; }
	public static bool ClearPurchaseLastCancel() { return true; }
	public static bool ClearPurchaseLastDeferred() { return true; }
	public static int GetLastErrorTransactionListSize() { return 0; }
	public static string GetLastErrorTransactionListAtIndex(int index) { return null; }
	public static int GetLastInvalidProductListSize() { return 0; }
	public static string GetLastInvalidProductListAtIndex(int index) { return null; }

	public static bool IsPurchaseTestMode() { return testMode; }
	public static void SetPurchaseTestMode(bool value) { testMode = value; }
	public static int GetTestProductPrice(string productId) { return 0; }
}
