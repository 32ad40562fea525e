/*
 * Shows the card of a monster taking part in a quest, with an enlarged view handled by a separate
 * card-up window. During awake it hides unused parts of the card layout, adds the information and
 * big-card components, then deactivates itself and announces itself upward through
 * SetQuestCardInfo. SetMonsterJoin feeds the chosen monster to both components. Tapping the big
 * card swaps this panel for the card-up window and back, handing the model and effect to whichever
 * view is showing.
 */
using UnityEngine;
using System;

using MultiPlay;
using SpecialEventClasses;
using ECC_ControllBase;

//------------------------------------------------------------ 
/// <summary>
/// 一次元情報画面
/// 
/// クエストに参戦している魔物のカード情報
/// </summary>	
public class QuestCardInfo : IMultiInfoPanel
{
    private MonsterJoin _monsterJoin;

	private UICardControllBig card_big;
    private NormalCardInfomation cardInfomation;
	
	protected UIButton btn_back;
	
	protected CardUpWindow cardUpWindow;
	/// <summary>
	/// True while the card-up window is open; resetMode reads it to close that window.
	/// </summary>
	private Boolean mCardBigMode = false; // カードの大きいモードか？
	
	//------------------------------------------------------------ 
	void    OnCardButton( UICardControllBig uccbig )
	{
        APEvent_Lobby_DungeonCoop.mQuestCardInfo = this;
		if( cardUpWindow != null && card_big != null )
		{
			cardUpWindow.SetView(true);
			// The window calls OnBackCardUp on this object when the user backs out of it.
			cardUpWindow.SetBackReceiver(gameObject, "OnBackCardUp");
			cardUpWindow.SetModelAndEffect(card_big.CharaModel, card_big.EffectModel);
			// Hidden only after the model and effect have moved to the window.
			NGUITools.SetActive(gameObject, false);
			mCardBigMode = true;
		}
	}
	
	//------------------------------------------------------------ 
	public void OnBackCardUp(CardUpWindow window)
	{
        APEvent_Lobby_DungeonCoop.mQuestCardInfo = this;
		if( cardUpWindow != null && card_big != null )
		{
			NGUITools.SetActive(gameObject, true);
			card_big.SetModelAndEffect(cardUpWindow.CharaModel, cardUpWindow.EffectModel);
			cardUpWindow.SetView(false);
			mCardBigMode = false;
		}
	}
	
	//------------------------------------------------------------ 
	public void    resetMode()
	{
        if (mCardBigMode)
        {
            // Passes null because OnBackCardUp never reads its argument.
            OnBackCardUp(null);
        }
    }

	//------------------------------------------------------------ 
	public void    SetCardUpWindow( QuestCardUpWindow cuw )
	{
		cardUpWindow = cuw;
	}
	
	//------------------------------------------------------------ 
	public void    SetMonsterJoin( MonsterJoin mj )
	{
        // Stored even when the components are missing and forwarded only to those that exist.
        _monsterJoin = mj;
        if (card_big)
        {
            card_big.monsterJoin = _monsterJoin;
        }
		if( cardInfomation )
		{
			cardInfomation.SetMonsterJoin(_monsterJoin);
		}
	}

	//------------------------------------------------------------ 
	virtual protected void OnBackButton()
	{
		// A parent object handles the back step; this panel does not hide itself.
		SendMessageUpwards("OnQuestCardInfoBack");
	}
	




	//------------------------------------------------------------ 
	protected override void awakeControll()
	{
        base.awakeControll();
		//基本見た目
		
        btn_back = this.getWidgetContainer<UIButton>("btn_back");
		if (null != btn_back)
		{
			AddEventTrigger(btn_back.gameObject, this, "OnBackButton", "onClick");
		}
		Transform tmp;
		
		tmp = findTransform("buttons");
		if (null != tmp)
		{
			NGUITools.SetActive(tmp.gameObject, false);
		}
			
		tmp = findTransform("Anchor_home");
		if (null != tmp)
		{
			NGUITools.SetActive(tmp.gameObject, false);
		}
		
		tmp = findTransform("favorites_btn");
		if (null != tmp)
		{
			NGUITools.SetActive(tmp.gameObject, false);
		}
		
		tmp = findTransform("card_information");
		if (null != tmp)
		{
            cardInfomation = tmp.gameObject.AddComponent<NormalCardInfomation>();
			if( null != cardInfomation )
			{
				cardInfomation.SetViewMode(NormalCardDetail.ViewMode.Team);
			}
		}

		tmp = findTransform("card_big");
		if (null != tmp)
		{
			card_big = tmp.gameObject.AddComponent<UICardControllBig>();
            card_big.SetButtonMethod(this.gameObject, "OnCardButton", "");
			if( null != card_big )
			{
				ECC_SwipeRotation ecc = card_big.GetComponent<ECC_SwipeRotation>();
				if( null == ecc )
				{
					ecc = card_big.gameObject.AddComponent<ECC_SwipeRotation>();
				}
				// Set on the swipe component, which is added only when the big card lacks one.
				ecc.speed = -1.00f;
				ecc.target_name = "Y_null";
			}
		}
        
        GameObject go = this.gameObject;

        // Starts hidden, then hands itself upward so an ancestor can keep the reference.
        NGUITools.SetActive(go, false);

		SendMessageUpwards("SetQuestCardInfo", this);

		return;
	}
	
	//------------------------------------------------------------ 
	protected override void startControll()
	{
        base.startControll();
    }
	
	//------------------------------------------------------------ 
	protected override void updateControll()
	{
        base.updateControll();
    }
	
	//------------------------------------------------------------ 
	protected override void destroyControll()
	{
        base.destroyControll();
		return;
	}
};
