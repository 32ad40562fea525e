using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a store purchase for the purchase screen: starts it at the store, sends each receipt that
/// the store hands back to the server, closes the transaction and reports the server's result.
/// </summary>
public class PaymentControll : MonoBehaviour, IPaymentNotification
{
	public enum SelectAge { none, under16, over16, over20 }
	public enum DialogKey { start, resume, bought, failed, complete }

	public SelectAge Age = SelectAge.none;
	public Transform messageTransform;

	Dictionary<DialogKey, string> dialogContent = new Dictionary<DialogKey, string>();
	Action<int, PaymentResult> onComplete;
	bool requesting;
	LoadJsons_Payment sending;

	static InAppPurchaseManager manager { get { return InAppPurchaseManager.GetInstance(); } }

	public bool IsEnablePayment { get { return manager.isEnablePayment(); } }

	/// <summary>
	/// A purchase is under way while the store works on it, a receipt waits, or the server checks one.
	/// </summary>
	public bool IsProcessing { get { return requesting || sending != null || manager.isPaymentProcessing() || manager.isPaymentReceipt(); } }

	public void SetDialogContentId(DialogKey key, string id)
	{
		dialogContent[key] = id;
	}

	public bool StartPayment(MstPaymentProduct.Data data, Action<int, PaymentResult> callback)
	{
		if (IsProcessing || !manager.startPayment(data.product_id.ToString())) {
			return false;
		}
		requesting = true;
		onComplete = callback;
		showDialog(DialogKey.start);
		return true;
	}

	void Awake()
	{
		manager.setInterface(this);
	}

	void Update()
	{
		manager.Update();
	}

	void showDialog(DialogKey key)
	{
		string id;
		if (!dialogContent.TryGetValue(key, out id)) {
			return;
		}
		string message = Messages.get(messageTransform ? messageTransform : transform, id);
		if (!string.IsNullOrEmpty(message)) {
			DialogController.setActive(message.Split(','), () => DialogController.setActive(false));
		}
	}

	void IPaymentNotification.processing(InAppPurchaseManager m, bool paymenting)
	{
	}

	/// <summary>
	/// Receipts are checked one at a time; a receipt left from an earlier run is resumed.
	/// </summary>
	void IPaymentNotification.paymentInfo(InAppPurchaseManager m, PaymentReceiptData[] payments, string[] transactionIds)
	{
		if (payments == null || payments.Length == 0 || sending != null) {
			return;
		}
		var receipt = payments[0];
		if (!requesting) {
			showDialog(DialogKey.resume);
		}
		requesting = false;
		sending = gameObject.AddComponent<LoadJsons_Payment>();
		sending.transaction_id = receipt._transactionId;
		sending.receipt = receipt._receiptStr;
		var request = sending;
		QueboxCollection.createQueboxAndAddQue("PaymentControll." + receipt._transactionId, () => {
			return request.isLoaded();
		}, () => {
			var result = request.Get("0");
			showDialog(request.dataStatus != 0 ? DialogKey.bought : DialogKey.complete);
			manager.finishPayment(receipt._transactionId);
			sending = null;
			Destroy(request);
			if (onComplete != null) {
				onComplete(request.dataStatus, result);
			}
		});
	}

	bool IPaymentNotification.lastErrorInfo(InAppPurchaseManager m, string[] lastErrorMessages, string[] lastErrorInvalidProductIds)
	{
		requesting = false;
		showDialog(DialogKey.failed);
		return true;
	}

	bool IPaymentNotification.lastCancelInfo(InAppPurchaseManager m)
	{
		requesting = false;
		return true;
	}

	bool IPaymentNotification.lastDeferredInfo(InAppPurchaseManager m)
	{
		requesting = false;
		return true;
	}
}
