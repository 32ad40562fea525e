/*
 * Loads the banner strip on the product selection screen. The static properties forward to the
 * PurchaseSelectProduct instance, and their reads give null or false while it is missing.
 * Attach_Texture_Banner stores the template, hides it and calls LoadPurchaseBanner. That call runs
 * the load at once while the screen is active and otherwise registers it on OnCallActive. The load
 * rebuilds the banner box and hands a BannerOrder to the dungeon banner code, with a progress
 * entry that the order's callback removes.
 */
using System;
using UnityEngine;

public partial class APEvent_PurchaseSelectProduct : APEvent_PurchaseBase
{
	private static GameObject bannerbox
	{
		get {
			return (!LocationEntityBase<PurchaseSelectProduct>.getInstance())?null:LocationEntityBase<PurchaseSelectProduct>.getInstance().bannerbox;
		}
		set {
			if (LocationEntityBase<PurchaseSelectProduct>.getInstance()) {
				LocationEntityBase<PurchaseSelectProduct>.getInstance().bannerbox = value;
			}
		}
	}
	private static bool setbannerentry
	{
		get {
			return (LocationEntityBase<PurchaseSelectProduct>.getInstance() && LocationEntityBase<PurchaseSelectProduct>.getInstance().setbannerentry) ? true : false;
		}
		set {
			if (LocationEntityBase<PurchaseSelectProduct>.getInstance()) {
				LocationEntityBase<PurchaseSelectProduct>.getInstance().setbannerentry = value;
			}
		}
	}
	private static VALVORIASendMessageTelegram bannerobject
	{
		get {
			return (!LocationEntityBase<PurchaseSelectProduct>.getInstance())?null:LocationEntityBase<PurchaseSelectProduct>.getInstance().bannerobject;
		}
		set {
			if (LocationEntityBase<PurchaseSelectProduct>.getInstance()) {
				LocationEntityBase<PurchaseSelectProduct>.getInstance().bannerobject = value;
			}
		}
	}
	public BannerList myBanner;
	/// <summary>
	/// myBanner is set per banner button; it is forwarded with the screen's object to the home
	/// banner handler.
	/// </summary>
	void Event_Select_Bannar()
	{
		Debug.Log ("! {0}", myBanner.State.ToString());
		APEvent_Lobby_Home.Event_Select_Bannar_Static(myBanner, LocationEntityBase<PurchaseSelectProduct>.getInstance().gameObject);
	}
	void Attach_Texture_Banner( VALVORIASendMessageTelegram arg)
	{
		bannerobject = arg;
		
		// The template stays hidden; its parent receives the newly built box.
		bannerobject.gameObject.SetActive (false);
		
		LoadPurchaseBanner ();
	}
	
	public static void LoadPurchaseBanner()
	{
		if (!LocationEntityBase<PurchaseSelectProduct> .getInstance ()) {
			return;
		}

		Debug.Log ("1. LoadPurchaseBanner");
		
		Action action = () => {


			// プログレスの追加
			GameObject progress = new GameObject(".LoadPurchaseBanner");
			// The progress object stays registered until finishLoadPurchaseBannerAction, passed as
			// the order's callback, removes and destroys it.
			LocationEntityBase<PurchaseSelectProduct>.getInstance().AddProgressList( progress );
			
			Action finishLoadPurchaseBannerAction = () => {
				// プログレスの切り離し
				LocationEntityBase<PurchaseSelectProduct>.getInstance().RemoveProgressList( progress );
				GameObject.Destroy( progress );
			};
				
				
			// The frame count makes the key differ between loads started in different frames.
			VALVORIAHomeBannerButton.attachBannerJsonToWait( "Attach_Texture_Banner."+UnityEngine.Time.frameCount.ToString(), () => {
					Debug.Log ("2. LoadPurchaseBanner");
					
					
					// A box from an earlier load is destroyed first, so boxes do not pile up under
					// the template's parent.
					if( bannerbox ) {
						GameObject.DestroyImmediate( bannerbox );
						bannerbox = null;
					}
					bannerbox = new GameObject(".purchase.bannerbox");
					bannerbox = FactoryPrefab.Initialize( bannerbox, bannerobject.gameObject.transform.parent.gameObject );
				
					// The flag is cleared so that a later call made while the screen is inactive
					// can register again.
					setbannerentry = false;
					if( LocationEntityBase<PurchaseSelectProduct>.getInstance().gameObject.activeInHierarchy ) {
						// 表示準備ができているなら直接呼ぶ
						var order = new APEvent_Lobby_Dungeon.BannerOrder() {
							bannermode = APEvent_Lobby_Dungeon.AttachBannerMode.purchase,
							box = bannerbox,
							arg = bannerobject,
							category = BannerList.CategoryEnum.PaymentEx,
							toucheventname = "Event_Select_Bannar",
							length = 1,
							callback = finishLoadPurchaseBannerAction,
							from = LocationEntityBase<PurchaseSelectProduct>.getInstance()
						};
						APEvent_Lobby_Dungeon.Attach_Texture_Banner_Static( order );
					} else {
						Debug.LogError ("LoadPurchaseBanner not activeInHierarchy");
					}
					
					
				} , LocationEntityBase<PurchaseSelectProduct>.getInstance() );
		};
		
		// There are three cases: a missing template only logs an error, an active screen loads
		// now, and an inactive screen registers the action once, guarded by setbannerentry.
		if (bannerobject == null || !bannerobject.gameObject) {
			// objectがない。
			Debug.LogError( "null bannerobject is null" );

		} else if ( LocationEntityBase<PurchaseSelectProduct>.getInstance().gameObject.activeInHierarchy ) {
			// 表示準備ができているなら直接呼ぶ
			action ();
		} else {
			// コールバックを登録する
			if (setbannerentry) {
				Debug.LogWarning( "bannerbox already entry" );
			} else {
				setbannerentry = true;
				LocationEntityBase<PurchaseSelectProduct>.getInstance().OnCallActive += action;
			}
		}
	}
}
