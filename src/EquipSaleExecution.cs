/*
 * Shows a confirmation window for the equipment picked for sale. It shows the player's money
 * before and after the sale, and a warning label when any item is at or above the rarity
 * threshold. awakeControll finds the widgets and hides the "icon_00" child, which SetSalelEquip
 * then clones once per item. SetReceiver must be given the MonsterSale owner first; until then
 * both buttons do nothing. The back button asks the owner to return to the equipment list, and the
 * confirm button hands it the collected userEquipmentIds. SetView plays IN/OUT animator triggers,
 * and updateControll deactivates the object once the animator reaches the disable state.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
public class EquipSaleExecution : UIControllBase
{
	MonsterSale saleRoot = null;
	/// <summary>
	/// Pool of card frames that only grows. Frames beyond the current item count are hidden and
	/// cleared rather than destroyed.
	/// </summary>
	List<UIEquipFrame> saleEquips = new List<UIEquipFrame>();
	/// <summary>
	/// Rebuilt on every SetSalelEquip call, in item order, and sent as the sale request by
	/// OnYesButton.
	/// </summary>
	List<int> saleIds = new List<int>();

	/// <summary>
	/// このメニューを実行するためのパネル
	/// </summary>
	UIPanel rootPanel = null;
	/// <summary>
	/// ウインドウに表示するメッセージ(装飾用)
	/// </summary>
	UILabel Label_text=null;
	/// <summary>
	/// 表示を切り替えて出すだけ
	/// </summary>
	UILabel Label_sale=null;
	/// <summary>
	/// 売却モンスターから選択した売却対象のモンスターが入ってるUIGrid
	/// </summary>
	UIGrid grid = null;
	/// <summary>
	/// 戻りボタン(ボタン発動時の動作はMonsterSaleで制御)
	/// </summary>
	UIButton popup_btn_02_left = null;
	/// <summary>
	/// 次へボタン(ボタン発動時の動作はMonsterSaleで制御)
	/// </summary>
	UIButton popup_btn_02_right = null;
	/// <summary>
	/// 売却装备から選択した売ろうとしている装备の表示用プレハブ
	/// </summary>
	UnityEngine.Object cardobj_origin;
	/// <summary>
	/// Animatorの再生に使用
	/// </summary>
	Animator animator = null;
	
	public MstDefines mstDefines { get { return MstDefinesGetter.GetCommon(); } }
	/// <summary>
	/// モンスター売却機能で同時に売却できる個数
	/// </summary>
	public int sale_max { get { return MonsterSale.sale_max; } }
	public UserProfile profile { get { return ParameterUserProfile.OwnerProfile; } }
	
	
	/// <summary>
	/// 表示と非表示
	/// AnimationはAnimatorから拝借
	/// </summary>
	/// <param name="flag"></param>
	public void SetView(bool flag, bool anim = false)
	{
		// The animated path is taken only when an animator with at least one layer exists and anim
		// is true. Otherwise the object is simply switched on or off.
		if (animator!=null && 0 < animator.layerCount && anim == true)
		{
			if (flag)
			{
				NGUITools.SetActive(gameObject, flag);
				animator.SetTrigger("IN");
			}
			else
			{
				// Hiding only fires OUT, so the object stays active until updateControll sees the
				// disable state and calls SetView(false).
				animator.SetTrigger("OUT");
			}
		}
		else
		{
			NGUITools.SetActive(gameObject, flag);
		}
	}

	/// <summary>
	/// アニメーションの発火元を登録
	/// </summary>
	/// <param name="root"></param>
	public void SetReceiver(MonsterSale root)
	{
		saleRoot = root;
	}


	/// <summary>
	/// 売り戻しに出す紋章を設定入力 
	/// </summary>
	/// <param name="ejs"></param>
	public void SetSalelEquip(EquipJoin[] ejs)
	{
		if (ejs == null) return;

		// 必要な個数分のsaleEquipsプレハブを用意
		for (int cnt = saleEquips.Count; cnt<ejs.Length; cnt++)
		{
			// The loop starts at the current pool size, so only the missing frames are cloned. For
			// example, a pool of 3 and 5 items creates SellCard03 and SellCard04.
			GameObject obj = (GameObject)GameObject.Instantiate(cardobj_origin);
			obj.name = string.Format("SellCard{0:00}", cnt);
			SetParent(obj, grid.transform);
			Transform[] list = obj.GetComponentsInChildren<Transform>(true);
			// Strips any child named UI_parts_card from the clone before the UIEquipFrame
			// component is added.
			Array.ForEach(list, (obj2) => { if (obj2!=null && obj2.name =="UI_parts_card") { GameObject.DestroyImmediate(obj2.gameObject); } });
			UIEquipFrame uef = obj.AddComponent<UIEquipFrame>();
			saleEquips.Add(uef);

		}

		// cnt0 indexes ejs, cnt1 counts rare items, cnt2 sums the sell TP added to money, and cnt3
		// sums the spirits.
		int cnt0 = 0;
		int cnt1 = 0;
		int cnt2 = 0;
		int cnt3 = 0;
		bool warring = false;	// 子供がいる時trueで警告表示を行うフラグ

		saleIds.Clear();
		// 初期化
		foreach (var equipframe in saleEquips)
		{
			if (cnt0<ejs.Length)
			{
				// 紋章データセットアップ
				NGUITools.SetActive(equipframe.gameObject, true);
				// プレハブに書かれているAwakeControllの実行
				equipframe.CallAwakeControll();
				equipframe.equipJoin = ejs[cnt0];
				// レアリティ指定のものを見つけたらフラグを立てる
				if (Define._RareThreshold <= ejs[cnt0].mst.equip_rare) cnt1++;
				saleIds.Add(ejs[cnt0].trn.userEquipmentId);
				cnt2 += UtilityGame.CalcSellTP(ejs[cnt0].trn.level, ejs[cnt0].mst.equip_rare);
				cnt3 += UtilityGame.CalcSellSpirits(ejs[cnt0].mst.equip_rare);
				// 売却では込められているパラメーターを表示する
				equipframe.LabelParam = UIEquipFrame.LabelParamEnum.Level;
			}
			else
			{
				// いらないので非表示にして、紋章データも消しておく
				NGUITools.SetActive(equipframe.gameObject, false);
				equipframe.equipJoin = null;
			}
			cnt0++;
		}

		// 警告文表示
		if (Label_text != null)
		{
			// The warning text, set in startControll, is shown only when at least one item reached
			// Define._RareThreshold.
			NGUITools.SetActive(Label_text.gameObject, (0 < cnt1));
		}

		// 売却できますの文章
		if (Label_sale != null)
		{
			string text;
			int temp_money = profile.money;	// 売却前メダル
			// The result is capped at maxMoney. For example, money 900 plus 300 TP with a max of
			// 1000 gives 1000 and selects the _Limit message.
			int aft_money = (profile.money + cnt2) <= profile.maxMoney ? (profile.money + cnt2) : profile.maxMoney;	// 上限を超える売却は上限にする
			if ((profile.money + cnt2) > profile.maxMoney)
			{
				//売却するモンスタが＊＊で、TPが＊＊(＊＊)になります。
				text = Messages.get(transform, "MonsterSale.EquipCalcMessage_Limit", new object[] { temp_money, aft_money });
			}
			else
			{
				//売却するモンスタが＊＊で、TPが＊＊になります。
				text = Messages.get(transform, "MonsterSale.EquipCalcMessage", new object[] { temp_money, aft_money });
			}
			Label_sale.text = text;
		}

		// Asks the grid to lay out its children again, since frames were added, shown or hidden.
		grid.repositionNow = true;
	}

	/// <summary>
	/// 選択画面に戻る
	/// </summary>
	void OnNoButton()
	{
		// Calls GoToEquipList by name on the owner, so that method name must match.
		if (saleRoot != null) 
			saleRoot.SendMessage("GoToEquipList");
	}

	/// <summary>
	/// 売却処理に飛ばす
	/// </summary>
	void OnYesButton()
	{
		if (saleRoot != null)
			saleRoot.ReqSellEquipment(saleIds.ToArray());
	}

	protected override void awakeControll()
	{
		animator = GetComponent<Animator>();
		rootPanel = GetComponentInChildren<UIPanel>();
		// A fixed depth of 200 is assigned so this window's panel draws at that depth.
		rootPanel.depth = 200;
		// ウインドウの文章
		Label_text = getWidget<UILabel>("Label_text");
		// 売却できますの文章
		Label_sale = getWidget<UILabel>("Label_sale");
		// 売却する紋章の入ってるグリッド
		grid = getWidgetContainer<UIGrid>("grid");
		// モンスターの情報である「icon_00」をオリジン化
		Transform tori_obj = findTransform("icon_00");
		if (tori_obj!=null)
		{
			// The template is kept inactive. Clones start inactive too, which is why SetSalelEquip
			// activates each used frame.
			cardobj_origin = tori_obj.gameObject;
			NGUITools.SetActive(tori_obj.gameObject, false);
		}
		// メインウインドウの戻るボタン
		popup_btn_02_left = getWidgetContainer<UIButton>("popup_btn_02_left");
		if (popup_btn_02_left!=null)
		{
			// The handler is bound by the method name string, so renaming OnNoButton or
			// OnYesButton breaks the button.
			AddEventTrigger(popup_btn_02_left.gameObject, this, "OnNoButton", "onClick");
		}
		// 求むメインウインドウの次へボタン
		popup_btn_02_right = getWidgetContainer<UIButton>("popup_btn_02_right");
		if (popup_btn_02_right!=null)
		{
			AddEventTrigger(popup_btn_02_right.gameObject, this, "OnYesButton", "onClick");
		}
	}

	protected override void startControll()
	{
		string Warring_string = Messages.get( transform, "MonsterSale.RareEquipWarrning", new object[0]);
		if (Label_text!=null && Warring_string!=null)
		{
			Label_text.text = Warring_string;
		}
	}

	protected override void updateControll()
	{
		if (animator!=null && 0 < animator.layerCount)
		{
			// Reaching the Window@disable state in layer 0 is what completes an animated hide
			// started by SetView(false, true).
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Window@disable"))
			{
				SetView(false);
			}
		}
	}

	protected override void destroyControll()
	{
	}
}
