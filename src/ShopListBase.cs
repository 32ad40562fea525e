/*
 * Base for shop product lists. getListStart attaches a product list request for shopId; when it
 * finishes, shopList is filled and the subclass checks for an empty list. createListItem then
 * builds one row per product that is inside its date window and has a known layout prefab.
 * ExecBuyItem sends a purchase and queues buyItemDelegate, which shows a dialog from a comma-split
 * message and, whenever a result came back, reloads the profile until the shop's point balance
 * changes. shopId arrives through an attached telegram and picks both the product list and the
 * balance shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ShopListBase<T> : ScrollViewBase, IShopListView where T : ShopItem {

	protected UILabel	label_point1;
	protected UILabel	label_point2;

	protected List<ShopProductData>	shopList;

	protected string		shopId			= "0";
	private   int			paidPoint;
	private   int			rarePoint;

	private   LoadJsons_GetShopProductList	loadJsons;
	private   int			nextProductIndex;

	public enum CostType {
		dummy	= 0,
		paid	= 1,
		rare	= 2,
	};
	/// <summary>
	/// Indexed by layoutType: 1 and 2 name row prefabs, while 0 and any other value have no prefab
	/// and are skipped.
	/// </summary>
	protected static string[] layoutPrefabList = {
		null,
		"item_a_00",
		"item_b_00",
	};

	protected override bool IsReady
	{
		// Stays false while getListStart waits for the product list.
		get { return listOrigin!=null && shopList!=null; }
	}

	#region Inheritance Function
	protected override void settingList(){}
	protected override void resettingList(){}
	#endregion

	#region function
	/// <summary>
	/// Opens the detail prefab for the product's layout under this list's parent and hides the
	/// list; an unknown layout does nothing.
	/// </summary>
	public	void	CreateDetail(ShopProductData itemData){
		GameObject	prefab;
		if (getPrefabWithLayoutType(itemData.layoutType, out prefab)==true){

			GameObject	detail	= Instantiate(prefab) as GameObject;

			UIControllBase.SetParent(detail, this.transform.parent);
			NGUITools.SetActive(gameObject, false);
		}
	}
	#endregion

	#region Inheritance Function
	/// <summary>商品を購入する</summary>
	public	void	ExecBuyItem(ShopProductData itemData){
		LoadJsons_BuyShopItem	api_BuyShopItem;

		// Drops the previous request component, so the queued check below watches only this
		// purchase.
		api_BuyShopItem	= this.gameObject.GetComponent<LoadJsons_BuyShopItem>();
		if (api_BuyShopItem!=null) {
			Destroy(api_BuyShopItem);
		}

        api_BuyShopItem = this.gameObject.AddComponent<LoadJsons_BuyShopItem>();
		api_BuyShopItem.shop_product_id	= itemData.id;

		// The first lambda reports whether the request has loaded, and the second hands that same
		// component and product to buyItemDelegate.
		QueboxCollection.createQueboxAndAddQue(
				"ExecBuyItem",
			(() => {
				return api_BuyShopItem.isLoaded();
			}),
			(() => {
				buyItemDelegate(api_BuyShopItem, itemData);
			}));
	}
	#endregion

	#region MonoBehaviour
	protected override void initLayout(Transform root){
		label_point1	= findChildComponent<UILabel>(root, "Possession/Label_point1");
		label_point2	= findChildComponent<UILabel>(root, "Possession/Label_point2");

		setPossessionPoint();
	}
	protected	void	setPossessionPoint(){
		UserProfile	user_profile	= ParameterUserProfile.OwnerProfile;
		if (user_profile!=null) {
			// shopId 1 shows the total paid point and 2 shows the rare point; other ids leave the
			// labels alone, and a non-numeric shopId makes int.Parse throw.
			switch(int.Parse(shopId)){
			case	1:	setPaidPoint(user_profile.totalPaidPoint);	break;
			case	2:	setPaidPoint(user_profile.rarePoint);		break;
			}
		}
	}
	protected	void	setPaidPoint(int point){
		label_point1.text	= Messages.get(BackGroundFrame.getInstance().transform, "Shop.PaidPointPossession" , point);
		paidPoint = point;
	}
	protected	void	setRarePoint(int point){
		label_point2.text	= Messages.get(BackGroundFrame.getInstance().transform, "Shop.RarePointPossession", point);
		rarePoint = point;
	}
	#endregion

	#region ScrollViewBase関数
	/// <summary>リストの項目を作成</summary>
	protected override void createListItem(){
		if (shopList==null) return;
		T               item;
		ShopProductData tmp_shop_data;
		GameObject      prefab;
		// Starts after the last product already handled, so a repeat call only appends rows for
		// products not yet built; a skipped product still advances i, so row names keep the product
		// index, e.g. item_0007.
		if (items.Count==0) nextProductIndex = 0;
		for (int i=nextProductIndex;i<shopList.Count;i++) {
			tmp_shop_data	= shopList[i];

			if (checkDateTime(tmp_shop_data.startDate, tmp_shop_data.endDate)==false) continue;
			if (getPrefabWithLayoutType(tmp_shop_data.layoutType, out prefab)==false) continue;

			item	= createChildObject<T>(prefab, string.Format("item_{0:0000}", i));
			item.ListView		= this;
			item.CreateImageByLayoutType(tmp_shop_data.layoutType);
			item.SetShopProductData(tmp_shop_data);

		}
		nextProductIndex = shopList.Count;
		refreshUIPanelStatic();
	}
	#endregion

	#region virtual function
	protected	virtual	void	buyItemDelegate(LoadJsons_BuyShopItem api, ShopProductData itemData){

		string	message	= null;

		BuyShopItemResult	data	= api.getResult();
		if (data!=null) {
			// With a result, only the success status gets a message, but any status still starts
			// the profile refresh.
			if (api.data_status.Equals((int)BuyShopItemResult.data_status_id.success)){
				switch (itemData.costType) {
				// Rare-cost products get the trade wording and all others the purchase wording,
				// e.g. costType 2 versus 1.
				case	( int )CostType.rare:
					message	= Messages.get(Lobby_Shop.getInstance().transform, "Lobby_Shop.TradeItem_Complete", data.name);
					break;
				default:
					message	= Messages.get(Lobby_Shop.getInstance().transform, "Lobby_Shop.BuyShopItem_Complete", data.name);
					break;
				}
			}
			StartCoroutine(UpdateCorutine());

		} else {
			// The point names are one comma list indexed by costType, e.g. costType 1 picks the
			// second name.
			string[]	costTypeList	= Messages.get(Lobby_Shop.getInstance().transform, "APEvent_Lobby_Shop.UsePointName").Split(',');
			string		costTypeName	= costTypeList[itemData.costType].Trim();

			switch (api.data_status) {
			case (int)BuyShopItemResult.data_status_id.max_item:		// 商品が売り切れ
				message	= Messages.get(Lobby_Shop.getInstance().transform, "LoadJsons_BuyShopItem.max_item");
				break;
			case (int)BuyShopItemResult.data_status_id.max_inventory:	// プレイヤーの持ち物がいっぱい
				message	= Messages.get(Lobby_Shop.getInstance().transform, "LoadJsons_BuyShopItem.max_inventory");
				break;
			case (int)BuyShopItemResult.data_status_id.cost_short:	// 対価となるアイテムが足りない
				message	= Messages.get(Lobby_Shop.getInstance().transform, "LoadJsons_BuyShopItem.cost_short" , costTypeName );
				break;
			case (int)BuyShopItemResult.data_status_id.limit_buy_item:	// ユニーク商品を既に持っている
				message	= Messages.get(Lobby_Shop.getInstance().transform, "LoadJsons_BuyShopItem.limit_buy_item");
				break;
			default:
				if (api.data_status.Equals((int)BuyShopItemResult.data_status_id.success)){
					message	= Messages.get(Lobby_Shop.getInstance().transform, "Lobby_Shop.BuyShopItem_Complete", data.name);

				} else {
					message	= Messages.get(BackGroundFrame.getInstance().transform, "ILoadJsonUserNlib.getMessage");
				}
				break;
			}
		}

		if (message != null) {
			// Each message holds three comma fields: the first two go to showDialog and the third
			// labels the button that closes the dialog.
			var     mLines = message.Split(',');
			
			showDialog(new [] { mLines[0], mLines[1] },
			           new DialogController.Customize() { text = mLines[2], 
				action = () => {
					DialogController.setActive(false);
				}});
		}

	}
	#endregion

	#region functions
	protected override	void	getListStart(){
		// Clearing shopList keeps IsReady false until the new list arrives; the old request
		// component is removed before a new one is attached.
		shopList	= null;
		if (loadJsons!=null) {
			Destroy(loadJsons);
			loadJsons	= null;
		}
		loadJsons				= this.gameObject.AddComponent<LoadJsons_GetShopProductList>();
		loadJsons.shopId		= shopId;
		loadJsons.onFinish		= getShopProductListDelegate;
	}
	private	void	getShopProductListDelegate(List<ShopProductData> value){
		shopList = value;
		// Lets the subclass react to an empty list, e.g. by showing its no-item dialog.
		checkEmptyItem(shopList.Count);
	}
	protected abstract void checkEmptyItem(int ItemNum);

	private	bool	getPrefabWithLayoutType(int layoutType, out GameObject prefab) {
		if (layoutType<0 || layoutPrefabList.Length<=layoutType) {
			prefab	= null;
			return	false;
		}
		string	prefabName	= layoutPrefabList[layoutType];
		if (string.IsNullOrEmpty(prefabName)==true) {
			prefab	= null;
			return	false;
		}

		// This is also false when the prefab name has no entry in objectDic.
		return	objectDic.TryGetValue(prefabName, out prefab);
	}

	private void	Attach_ShopId(VALVORIASendMessageTelegram arg){
		if (arg==null || arg.gameObject==null) return;
		// The parameter becomes the shop id used for both the product request and the point
		// display.
		shopId = arg.Parameter;
	}

	private	IEnumerator	UpdateCorutine()
	{
        // Kept so the shop's balance can be compared against the reloaded profile.
        UserProfile profile_before = ParameterUserProfile.OwnerProfile;
		// プロフィールの更新
		OwnerProfileManager.Reload();

		// 使用したポイント分だけ減少する筈ですが、
		// レアポイントは、ガチャで消費されているのでステータス情報更新で取得し直す
		MonsterManager.Reload();

		while (true)
		{
			// Yields before each check so the reloads get at least a frame; shop 1 waits for
			// totalPaidPoint to change, shop 2 waits for rarePoint, and other ids update after one
			// frame.
			yield return true;

			int KindId = int.Parse(shopId);
			if(KindId.Equals(1) && profile_before.totalPaidPoint.Equals(ParameterUserProfile.OwnerProfile.totalPaidPoint))
			{
				continue;
			}
			if(KindId.Equals(2) && profile_before.rarePoint.Equals(ParameterUserProfile.OwnerProfile.rarePoint))
			{
				continue;
			}

			setPossessionPoint();
			break;
		}
	}
	#endregion
}
