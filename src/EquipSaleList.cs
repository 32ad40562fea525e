/*
 * Equipment list for the sale screen, built on EquipListBase, that lets the player pick up to
 * sale_max items in order. The picks are held by numbered EquipSaleSelectCard markers created in
 * CreateSelectMark. A click toggles a card in or out, and removing one shifts the later picks
 * forward. Items used in any deck (gathered by UpdateNonSelectInfo) or locked are made unclickable
 * when CardBaseSetting builds each card. A long press opens the detail view through MonsterSale,
 * with callbacks that toggle the held frame. Sorting or filtering clears all picks.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
public class EquipSaleList : EquipListBase
{
	MonsterSale saleRoot = null;
	MonsterSaleListTopMenu saleListMenu=null;
	// 選択したモンスター(売却対象)のマーク
	List<EquipSaleSelectCard> selectMark;
	/// <summary>
	/// Holds each equipment id used in any deck once. CardBaseSetting reads it, so it must be
	/// filled before cards are built.
	/// </summary>
	List<int> myDeckUseEquipmentIds = new List<int>();

	public int sale_max { get { return MonsterSale.sale_max; } }

	/// <summary>
	/// 表示&非表示
	/// </summary>
	/// <param name="flag">表示非表示</param>
	/// <param name="onSet">描画更新を行うかどうか</param>
	public void SetView(bool flag, bool onSet = true)
	{
		// With onSet false, activation is skipped but the top menu counts are still refreshed.
		if (onSet)
		{
			NGUITools.SetActive(gameObject, flag);
		}
		// 売却可能個数のカウントなどを再設定
		if (flag==true)
		{
			saleListMenu.UpdateMenu();
		}
	}

	/// <summary>
	/// カードが決定された時に返すアニメーションを作るため親を記録する
	/// </summary>
	/// <param name="root"></param>
	public void SetReceiver(MonsterSale root, MonsterSaleListTopMenu listMenu)
	{
		saleRoot = root;
		saleListMenu = listMenu;
	}

	/// <summary>
	/// A userEquipmentId to select automatically when its card is next built. 0 means none, and it
	/// is reset to 0 once used so only one card takes it.
	/// </summary>
	int _ResSelectionId = 0;

	public void SetResSelectionId(int userEquipmentId)
	{
		_ResSelectionId = userEquipmentId;
	}
	/// <summary>
	/// 選択マーク生成
	/// </summary>
	/// <param name="prefabSelect">今回作成したカウントオブジェクトをいれる</param>
	public void CreateSelectMark(UnityEngine.Object prefabSelect)
	{
		if (prefabSelect)
		{
			selectMark = new List<EquipSaleSelectCard>();
			// One marker per sale slot, numbered 1 to sale_max and hidden until used.
			for (int i = 0; i < sale_max; i++)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(prefabSelect);
				SetParent(obj, uiGrid.transform);
				EquipSaleSelectCard select = obj.AddComponent<EquipSaleSelectCard>();
				selectMark.Add(select);
			}
			for (int i= 0;i < selectMark.Count;i++ )
			{
				selectMark[i].SetValue(i+1);
				selectMark[i].SetView(false);
			}
		}

	}

	/// <summary>
	/// 売却用に選択したモンスターののリセット
	/// </summary>
	public void ResetMultiSelect()
	{
		if (selectMark!=null)
		{
			foreach (var s in selectMark)
			{
				s.SetEquipFrame(null);

			}
		}
		// Refreshes the menu counts without re-activating the list.
		SetView(true, false);
	}

	public void UpdateNonSelectInfo()
	{
		var list = ISettingGetter<JsonData_GetDeckDataAll, DeckData>.GetAll();
		myDeckUseEquipmentIds.Clear();
		foreach (var v in list)
		{
			foreach (var eid in v.Value.equip_deck_data)
			{
				if (!myDeckUseEquipmentIds.Contains(eid))
				{
					myDeckUseEquipmentIds.Add(eid);
				}
			}
		}
	}

	/// <summary>
	/// カード選択
	/// </summary>
	/// <returns></returns>
	public List<EquipJoin> GetSelectEquipJoin()
	{
		// Results follow marker order, which is selection order; empty markers are skipped.
		List<EquipJoin> ejs = new List<EquipJoin>();
		foreach (var c in selectMark)
		{
			if (c.uiEquipFrame != null && c.uiEquipFrame.equipJoin != null)
			{
				ejs.Add(c.uiEquipFrame.equipJoin);
			}
		}
		return ejs;
	}

	public void OnSaleButtonNewMarkUpdate()
	{
		foreach(var c in selectMark)
		{
			if (c.uiEquipFrame!=null 
				&& c.uiEquipFrame.equipJoin!=null )
			{
				c.uiEquipFrame.UpdateNewMark();
				UpdateCardNewFlag(c.uiEquipFrame.equipJoin.trn.equipId);
			}
		}

	}

	protected override void awakeControll()
	{
		base.awakeControll();
	}

	protected override void startControll()
	{
		base.startControll();
	}

	protected override void updateControll()
	{
		base.updateControll();
	}

	protected override void destroyControll()
	{
		base.destroyControll();
	}

	// このコントロール上のカード選択処理
	protected override void OnCardClick(UIEquipFrame uef)
	{
		if (saleRoot != null && uef.equipJoin != null && uef.equipJoin.trn != null)
		{
			uef.UpdateNewMark();
			UpdateCardNewFlag(uef.equipJoin.trn.equipId);
			// Gives one entry per marker, with null for empty ones.
			var list = selectMark.Select((c) => c.uiEquipFrame).ToList();
			// A successful Remove means the card was already picked, so it is deselected and the
			// rest are compacted. For example, with markers [A,B,C,null], clicking B gives
			// [A,C,null,null].
			if (list.Remove(uef))
			{
				////解除
				int chk = 0;
				for (; chk < list.Count; chk++)
				{
					selectMark[chk].SetEquipFrame(list[chk]);
				}
				for (; chk < selectMark.Count; chk++)
				{
					selectMark[chk].SetEquipFrame(null);
				}
			}
			else
			{
				////選択
				for (int i = 0; i < selectMark.Count; i++)
				{
					// Takes the first empty marker. When all are full nothing changes, so picks
					// stop at sale_max.
					if (selectMark[i].uiEquipFrame == null)
					{
						selectMark[i].SetEquipFrame(uef);
						break;
					}
				}
			}
			saleListMenu.UpdateMenu();
		}
	}
	//UIEquipFrameがselectMarkに含まれているか確認。
	//もしくは選択可能な状態か

	public bool isSelect(UIEquipFrame uef) 
	{
		// Returns true only for a card that is not yet picked, not CantSelect, and has a free
		// marker available. Already picked cards return false.
		var list = selectMark.Select((c) => c.uiEquipFrame).ToList();
		int chk_index = list.IndexOf(uef);
		if ( chk_index < 0 )
		{
			if (uef.CantSelect)
			{
				return false;
			}

			for (int i = 0; i < selectMark.Count; i++)
			{
				if (selectMark[i].uiEquipFrame == null)
				{
					return true;
				}
			}
			return false;
		}
		return false;
	}
	public void SetSelectEquip(EquipJoin ej)
	{
		// Ignores ej and toggles the frame saved at long press, which is the detail view's OK
		// action.
		OnCardClick (APEvent_Lobby_MonsterKyouka.keepUef);

	}
	public void checkSelected(EquipJoin uef)
	{
		// Acts only when the equipment is now locked. If the saved frame is picked, it is toggled
		// out so a locked item does not stay selected.
		if (!uef.trn.locked) return;
		var list = selectMark.Select((c) => c.uiEquipFrame).ToList();
		int chk_index = list.IndexOf(APEvent_Lobby_MonsterKyouka.keepUef);
		if (chk_index >=0)
		{
			OnCardClick(APEvent_Lobby_MonsterKyouka.keepUef);
		}
	}

	// このコントロール上のカード詳細表示処理
	protected override void OnCardLongPress(UIEquipFrame uef)
	{
		if (saleRoot != null && uef.equipJoin != null && uef.equipJoin.trn != null)
		{
			// Stored in a static field so the detail callbacks can reach the pressed frame.
			APEvent_Lobby_MonsterKyouka.keepUef = uef;	// この動きには欠かせない
			APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.NonCheck;
			
			// SelectSaleOk is used only when isSelect would allow this card to be added; otherwise
			// NonCheck is kept.
			if (this.isSelect(uef))
			{
				APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.SelectSaleOk;
			}
			

			saleRoot.SetEquipDetailOkAction(new Action<EquipJoin>(SetSelectEquip));
			saleRoot.SetReturnViewAction(new Action<EquipJoin>(checkSelected));
			uef.UpdateNewMark();
			UpdateCardNewFlag(uef.equipJoin.trn.equipId);

			saleRoot.SelectEquipDetail(uef.equipJoin, EquipDetail.ViewMode.Sale);
		}
	}

	protected override bool CheckFilter(EquipJoin ej)
	{
		bool bRet = base.CheckFilter(ej);
		return bRet;
	}

	protected override void CardBaseSetting(ref EquipObjBase equipBase)
	{
		base.CardBaseSetting(ref equipBase);
		EquipJoin ej = equipBase.equipJoin;
		bool cantSelect = false;
		bool onSelect = false;
		bool todo = false;
		if (ej!=null && ej.mst != null && ej.trn != null)
		{
			cantSelect = myDeckUseEquipmentIds.Contains(ej.trn.userEquipmentId);
			onSelect = ej.trn.locked;
			// Matches the pending id, consuming it so that later builds do not select again.
			if (_ResSelectionId != 0 && ej.trn.userEquipmentId == _ResSelectionId)
			{
				todo = true;
				_ResSelectionId = 0;
			}
		}

		UIEquipFrame uef = equipBase.uiEquipFrame;
		if (uef != null)
		{
			// Deck use and lock both block the click and mark the frame CantSelect.
			uef.SetPossibleClick(!(cantSelect || onSelect));
			uef.CantSelect = (cantSelect || onSelect);
			if (todo)
			{
				for (int i = 0; i < selectMark.Count; i++)
				{
					if (selectMark[i].uiEquipFrame == null)
					{
						selectMark[i].SetEquipFrame(uef);
						break;
					}
				}
				saleListMenu.UpdateMenu();
			}
		}
	}

	protected override void SortList(int index)
	{
		// Clears the picks first, since sorting and filtering rebuild the cards.
		ResetMultiSelect();
		base.SortList(index);
	}

	protected override void FilterList(bool[] flags)
	{
		ResetMultiSelect();
		base.FilterList(flags);
	}
}
