/// <summary>
/// Callback contract for in-app purchases: processing state, receipts with transaction IDs, and the
/// last error, cancel and deferred results; implementers decide what the bool results mean.
/// </summary>
public interface IPaymentNotification
{
	void processing (InAppPurchaseManager manager, bool paymenting);
	void paymentInfo (InAppPurchaseManager manager, PaymentReceiptData[] payments, string[] transactionIds);
	bool lastErrorInfo (InAppPurchaseManager manager, string[] lastErrorMessages, string[] lastErrorInvalidProductIds);
	bool lastCancelInfo (InAppPurchaseManager manager);
	bool lastDeferredInfo (InAppPurchaseManager manager);
}

public interface IPurchaseNotification
{
	void updatePaidPoint (int paidPoint);
}
