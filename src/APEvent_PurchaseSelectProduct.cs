using System;
using UnityEngine;

public partial class APEvent_PurchaseSelectProduct : APEvent_PurchaseBase
{
	public string ProductID{ get; set; }
	
	protected virtual void Event_Select_Back()
	{
		backState();
	}
	
	/// <summary>
	/// A product's button, named after its product id: the consent popup opens, its Yes starts the product's purchase.
	/// </summary>
	void Event_Select_Product()
	{
		ProductID = gameObject.name;
		var product = ILoadJsonUserDefault<MstPaymentProduct.Data>.GetInstance().Get(ProductID);
		if (product != null) {
			// The consent popup first: its Yes goes on to the payment, its No stops it.
			SystemBase<AgeAgreementController>.Instance.SetActive(true, () => {
				LocationEntityBase<PurchaseSelectProduct>.getInstance().SendMessage("OnStartPayment", product);
			});
		}
	}

	void Event_Select_Law()
	{
		changeState(typeof(LLState_PurchaseLaw));
	}
	
	void Event_Select_History()
	{
		changeState(typeof(LLState_PurchaseHistory));
	}
	void Event_Select_PassBook()
	{
		changeState(typeof(LLState_PurchasePassBookHistory));
	}
	
	void Event_Select_Yes()
	{
		// Yes runs the controller's pending action before closing; No closes without running it.
		SystemBase<AgeAgreementController>.Instance.CallAction ();
		
		Action action = () => {
		};
		
		SystemBase<AgeAgreementController>.Instance.SetActive (false, action);
	}
	void Event_Select_No()
	{

		Action action = () => {
		};
		
		SystemBase<AgeAgreementController>.Instance.SetActive (false, action);
	}
	
	void Event_Select_Text()
	{
		BannerList setting = new BannerList ();
		setting.SubCategory = "agreement";
		LLState_WebPageBanner state = LocationEntityBase<BackGroundFrame> .getInstance ().getAdditionStateInstance<LLState_WebPageBanner> ();
		// This opens the agreement page only when no web page banner is open yet.
		if (state == null) {
			BackGroundFrame.additive_state = new LLState_WebPageBanner (setting);
		}
	}
}
