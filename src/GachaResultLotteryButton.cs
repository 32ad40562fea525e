/*
 * Base class for a pair of lottery buttons shared by the charge, no-charge and event pages: one
 * for a single-draw setting and one for a multiple-draw setting. Awake finds GachaResult, each
 * button's sprite, mark and labels, and registers click triggers that name OnButtonOnce and
 * OnButtonMoreTimes. SetParam shows a button only when its setting exists and writes its count and
 * price. It then picks sprites from the layout and cost type, copies them into the buttons' normal
 * sprite, and calls the SetButton hook last. SaveSprites and RestoreSprites keep a button's own
 * sprites while a subclass swaps in the disabled sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaResultLotteryButton : UIControllBase
{
	//=========================================================================
	public enum ButtonSprite
	{
		/// <summary>
		/// Member names double as sprite names through ToString.
		/// </summary>
		cmn_btn_lottery_red,
		cmn_btn_lottery_green,
	};
	public enum MarkSprite
	{
		mark_pt_no_charge,
		mark_pt_charge,
		mark_pt_event,
		mark_pt_charge_ticket,
		mark_pt_silver_ticket,
	};
	//=========================================================================
	protected GachaResult					gachaResult;
	protected GameObject					btn_once;
	protected GameObject					btn_more_times;
	protected UILabel						Label_btn_once;
	protected UILabel						Label_btn_more_times;
	protected UILabel						Label_btn_once_num;
	protected UILabel						Label_btn_more_times_num;
	protected UISprite						Sprite_btn_once;
	protected UISprite						Sprite_btn_more_times;
	protected UISprite						Sprite_btn_once_mark;
	protected UISprite						Sprite_btn_more_times_mark;
	// 無効化前のスプライト
	private readonly Dictionary<UIButton, string[]> mOriginalSprites = new Dictionary<UIButton, string[]>();
	//-----------------------------------------------------------------------------
	/// <summary>
	/// Keeps a button's sprites the first time the disabled one is copied over them.
	/// </summary>
	protected void SaveSprites( UIButton aButton )
	{
		// Only the first save is kept, so a second disable cannot overwrite the originals with the
		// disabled sprite.
		if( !mOriginalSprites.ContainsKey( aButton ) ) {
			// Stored in the order hover, pressed, normal, which RestoreSprites reads back by
			// index.
			mOriginalSprites[aButton] = new string[] { aButton.hoverSprite, aButton.pressedSprite, aButton.normalSprite };
		}
	}
	//-----------------------------------------------------------------------------
	/// <summary>
	/// Puts back the sprites kept for each button under aObj.
	/// </summary>
	protected void RestoreSprites( GameObject aObj )
	{
		foreach( UIButton ub in aObj.GetComponentsInChildren<UIButton>() ) {
			string[] sprites;
			if( mOriginalSprites.TryGetValue( ub, out sprites ) ) {
				ub.hoverSprite = sprites[0];
				ub.pressedSprite = sprites[1];
				ub.normalSprite = sprites[2];
				// Removing the entry lets the next disable save the sprites afresh.
				mOriginalSprites.Remove( ub );
			}
		}
	}
	public void SetView(bool flag)
	{
		NGUITools.SetActive(this.gameObject, flag);
	}
	//-----------------------------------------------------------------------------
	public void SetParam( GachaTopMenu.PageData data )
	{
		// Nothing changes when there is no owner profile or no page data.
		var user	 = ParameterUserProfile.OwnerProfile;
		if (user == null) {
			return;
		}
		if( data == null ) {
			return;
		}
		NGUITools.SetActive( btn_once, data.onceGacha != null );
		if( data.onceGacha != null ) {
			// Example: a dischargeNumber of 10 gives "10回" followed by Define._excute_gacha, and
			// the number label shows Price as plain text.
			if( Label_btn_once ) { Label_btn_once.text = string.Format( "{0}回{1}", data.onceGacha.dischargeNumber, Define._excute_gacha ); }
			if( Label_btn_once_num ) { Label_btn_once_num.text = string.Format( "{0}", data.onceGacha.Price ); }
			// Only charge and event layouts change sprites. For charge, costType 20 gets the green
			// button and ticket mark, and any other value gets the red button and charge mark; for
			// event, only a webviewSpaceId of "silver_gasha" changes the mark, and other cases
			// keep the sprites already set.
			if( data.onceGacha.layoutType == "charge" ) {
				switch( data.onceGacha.costType )
				{
				case 20: 
					if( Sprite_btn_once ) { Sprite_btn_once .spriteName = ButtonSprite.cmn_btn_lottery_green.ToString(); } 
					if( Sprite_btn_once_mark ) { Sprite_btn_once_mark .spriteName = MarkSprite.mark_pt_charge_ticket.ToString(); } 
					break;
				default:
				if( Sprite_btn_once ) { Sprite_btn_once .spriteName = ButtonSprite.cmn_btn_lottery_red.ToString(); } 
				if( Sprite_btn_once_mark ) { Sprite_btn_once_mark .spriteName = MarkSprite.mark_pt_charge.ToString(); }
					break;
				}
			}
			else if( data.onceGacha.layoutType == "event" ) {
				if( data.onceGacha.webviewSpaceId.ToString() == "silver_gasha" ) {
					if( Sprite_btn_once_mark ) { Sprite_btn_once_mark .spriteName = MarkSprite.mark_pt_silver_ticket.ToString(); }
				}
			}
		}
		NGUITools.SetActive( btn_more_times, data.moreGacha != null );
		if( data.moreGacha != null ) {
			// The multiple-draw button follows the same rules using moreGacha.
			if( Label_btn_more_times ) { Label_btn_more_times.text = string.Format( "{0}回{1}", data.moreGacha.dischargeNumber, Define._excute_gacha ); }
			if( Label_btn_more_times_num ) { Label_btn_more_times_num.text = string.Format( "{0}", data.moreGacha.Price ); }
			if( data.moreGacha.layoutType == "charge" ) {
				switch( data.moreGacha.costType )
				{
				case 20: 
					if( Sprite_btn_more_times ) { Sprite_btn_more_times .spriteName = ButtonSprite.cmn_btn_lottery_green.ToString(); } 
					if( Sprite_btn_more_times_mark ) { Sprite_btn_more_times_mark .spriteName = MarkSprite.mark_pt_charge_ticket.ToString(); } 
					break;
				default:
				if( Sprite_btn_more_times ) { Sprite_btn_more_times .spriteName = ButtonSprite.cmn_btn_lottery_red.ToString(); } 
				if( Sprite_btn_more_times_mark ) { Sprite_btn_more_times_mark .spriteName = MarkSprite.mark_pt_charge.ToString(); }
					break;
				}
			}
			else if( data.moreGacha.layoutType == "event" ) {
				if( data.moreGacha.webviewSpaceId.ToString() == "silver_gasha" ) {
					if( Sprite_btn_more_times_mark ) { Sprite_btn_more_times_mark .spriteName = MarkSprite.mark_pt_silver_ticket.ToString(); }
				}
			}
		}

		// Writes the chosen sprite into normalSprite of each UIButton on the button object,
		// matched by tweenTarget, so that the normal state shows it; a button whose target is
		// neither once sprite nor the more-times mark gets the more-times button sprite.
		System.Action<GameObject> SetSprite = delegate(GameObject obj) {
			var btns = obj.GetComponents<UIButton>();
			foreach( var btn in btns ) {
				string sprite ="";
				if( btn.tweenTarget == Sprite_btn_once_mark.gameObject ) {
					sprite = Sprite_btn_once_mark.spriteName;
				} else if( btn.tweenTarget == Sprite_btn_once.gameObject ) {
					sprite = Sprite_btn_once.spriteName;
				} else if( btn.tweenTarget == Sprite_btn_more_times_mark.gameObject ) {
					sprite = Sprite_btn_more_times_mark.spriteName;
				} else {
					sprite = Sprite_btn_more_times.spriteName;
				}
				btn.normalSprite = sprite;
			}
		};
		if( btn_once )			{ SetSprite( btn_once ); }
		if( btn_more_times )	{ SetSprite( btn_more_times ); }

		// Runs last so that subclasses see the sprites just chosen; the charge page's disable path
		// saves them before swapping in the disabled sprite.
		SetButton( data );
	}
	//-----------------------------------------------------------------------------
	protected virtual bool isEnough( Gachasetting setting )
	{
		// Subclasses return true when a draw cannot be made, while the base never blocks one.
		return false;
	}
	//-----------------------------------------------------------------------------
	protected virtual void SetButton( GachaTopMenu.PageData data )
	{
	}
	//-----------------------------------------------------------------------------
	protected virtual void OnButtonOnce(  )
	{
	}
	//-----------------------------------------------------------------------------
	protected virtual void OnButtonMoreTimes(  )
	{
	}
	//-----------------------------------------------------------------------------
	protected override void awakeControll(  )
	{
		gachaResult 					= FindObjectOfType( typeof( GachaResult ) ) as GachaResult;
		// Under each button, the children "mark", "Label_number" and "Label_buy" hold its mark
		// sprite, price and draw-count text.
		var btn							= this.getWidgetContainer<UIButton>( "btn_once" );
		if( btn ) {
			btn_once					= btn.gameObject;
			Sprite_btn_once				= btn_once.GetComponent<UISprite>();
			Sprite_btn_once_mark		= this.findMonoBehaviour<UISprite>(btn_once , "mark");
			Label_btn_once_num			= this.findMonoBehaviour<UILabel>(btn_once , "Label_number");
			Label_btn_once				= this.findMonoBehaviour<UILabel>(btn_once , "Label_buy");
			AddEventTrigger( btn.gameObject, this, "OnButtonOnce", "onClick" );
		}
		btn								= this.getWidgetContainer<UIButton>( "btn_more_times" );
		if( btn ) {
			btn_more_times				= btn.gameObject;
			Sprite_btn_more_times		= btn_more_times.GetComponent<UISprite>();
			Sprite_btn_more_times_mark		= this.findMonoBehaviour<UISprite>(btn_more_times , "mark");
			Label_btn_more_times_num	= this.findMonoBehaviour<UILabel>(btn_more_times , "Label_number");
			Label_btn_more_times		= this.findMonoBehaviour<UILabel>(btn_more_times , "Label_buy");
			AddEventTrigger( btn.gameObject, this, "OnButtonMoreTimes", "onClick" );
		}
	}
	//-----------------------------------------------------------------------------
	protected override void startControll( )
	{
	}
	//-----------------------------------------------------------------------------
	protected override void updateControll( )
	{
	}
	//-----------------------------------------------------------------------------
	protected override void destroyControll( )
	{
	}
}
