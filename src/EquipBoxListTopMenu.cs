/*
 * Top bar of the equipment box. In awake it finds its labels and registers with the parent
 * EquipBox, which hands back the sort and filter dialog openers. It then sets the titles from
 * messages and fills the count. UpdateMenu shows the number of owned items against
 * profile.maxEquipment.
 */
using UnityEngine;

public class EquipBoxListTopMenu : TrnMonsterListTopMenuBase
{
	private EquipBox equipboxRoot;

	// top menu
	private UILabel Label_unit_title;
	private UILabel Label_unit;

	public void UpdateMenu()
	{
		// top
		UserProfile profile = ParameterUserProfile.OwnerProfile;
		if ( profile != null ) {			
			if (Label_unit != null) {
				// Only a count above the maximum is wrapped in NGUI colour markup. For example,
				// 105 of 100 is coloured, while 100 of 100 is shown plain as "100/100".
				if (EquipManager.EquipUserDataCount() > profile.maxEquipment) {
					Label_unit.text = string.Format ("[FF2020]{0}[-]/{1}", EquipManager.EquipUserDataCount(), profile.maxEquipment); 
				} else {
					Label_unit.text = string.Format ("{0}/{1}", EquipManager.EquipUserDataCount(), profile.maxEquipment);
				}
			}
		} else {
			// With no owner profile, the count label is blanked.
			ResetValue();
		}
	}

	public void ResetValue()
	{
		if ( Label_unit != null ) Label_unit.text = string.Empty;
	}

	protected override void awakeControll()
	{
		base.awakeControll();

		Label_unit_title = this.getWidget<UILabel>("Label_unit_title");
		Label_unit = this.getWidget<UILabel>("Label_unit");

		// Relies on being a child of EquipBox; otherwise it never registers, and EquipBox stays in
		// WaitPrefabLoad, since that step waits for a top menu.
		equipboxRoot = transform.parent.GetComponent<EquipBox>();
		if ( equipboxRoot != null ) {
			equipboxRoot.SetEquipBoxListTopMenu( this );
		}

		string titleText = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform,"Monster.EquipBoxTitle");
		// An empty message leaves the existing title unchanged.
		if ( !string.IsNullOrEmpty( titleText ) ) {
			SetTitle( titleText );
		}

		titleText = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform,"Monster.EquipBoxParamTitle");
		if ( Label_unit_title != null && !string.IsNullOrEmpty( titleText ) ) {
			Label_unit_title.text = titleText;
		}

		// The count is filled once here; later changes show only when UpdateMenu is called again.
		UpdateMenu();
	}
}
