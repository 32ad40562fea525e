/*
 * Equipment list for the box screen. A click and a long press behave the same: the frame's new
 * mark is refreshed, the new flag is updated by equipId, and EquipBox opens the detail in EquipBox
 * mode. The lifecycle overrides only call the base.
 */
using UnityEngine;

public class EquipBoxList : EquipListBase
{
	private EquipBox equipboxRoot;

	public void SetView( bool flag ) { NGUITools.SetActive( gameObject , flag ); }
	public void SetReceiver( EquipBox root ) { equipboxRoot = root; }

	//----< Control >------------------------------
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

	protected override void OnCardClick( UIEquipFrame uef )
	{
		// Does nothing until SetReceiver has supplied a root, or when the frame holds no equipment
		// data.
		if ( equipboxRoot != null && uef.equipJoin != null && uef.equipJoin.trn != null ) {
			uef.UpdateNewMark();
			UpdateCardNewFlag( uef.equipJoin.trn.equipId );
			equipboxRoot.SelectEquipDetail( uef.equipJoin , EquipDetail.ViewMode.EquipBox );
		}
	}

	protected override void OnCardLongPress( UIEquipFrame uef )
	{
		if ( equipboxRoot != null && uef.equipJoin != null && uef.equipJoin.trn != null ) {
			uef.UpdateNewMark();
			// The long press repeats the click path exactly, so both gestures open the same
			// detail.
			UpdateCardNewFlag( uef.equipJoin.trn.equipId );
			equipboxRoot.SelectEquipDetail( uef.equipJoin , EquipDetail.ViewMode.EquipBox );
		}
	}

	protected override bool CheckFilter( EquipJoin ej )
	{
		// No filter is added here, so the result is exactly the base decision.
		bool result = base.CheckFilter( ej );			// ベースのフィルター

		return result;
	}
}
