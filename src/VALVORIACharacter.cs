/*
 * Loads a monster model: before loading, the element's bundle and resource are taken from the
 * monster entry for its inventoryId, and after loading that entry's default weapon is set. Unknown
 * ids keep the element's own asset.
 */
using UnityEngine;

public class VALVORIACharacter : VALVORIADefault
{

	public VALVORIACharacter()
	{

	}

	public override void preAction ()
	{
		{
			MstMonster mst = MonsterManager.getMonster (element.inventoryId);
			if (mst != null) {
				element.assetbundle = mst.bundle;
				element.resource = mst.mdl_name;
			}
		}

		base.preAction ();
	}

	public override void PostAction ()
	{
		base.PostAction ();

		{
			MstMonster mst = MonsterManager.getMonster (element.inventoryId);
			if (mst != null) {
				ObjectCharacterBase.SetWeapon (newpref, mst.weapon_default);
			}
		}
	}
}
