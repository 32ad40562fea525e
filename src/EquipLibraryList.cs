using UnityEngine;

/// <summary>
/// The equipment list of the library screen; a tapped equipment opens its detail.
/// </summary>
public class EquipLibraryList : EquipListBase
{
	MonsterLibrary libraryRoot;

	public void SetView(bool flag) { NGUITools.SetActive(gameObject, flag); }
	public void SetReceiver(MonsterLibrary root) { libraryRoot = root; }

	protected override void OnCardClick(UIEquipFrame uef)
	{
		if (libraryRoot != null && uef.equipJoin != null) {
			libraryRoot.SelectEquipDetail(uef.equipJoin, EquipDetail.ViewMode.Library);
		}
	}

	protected override void OnCardLongPress(UIEquipFrame uef)
	{
		OnCardClick(uef);
	}
}
