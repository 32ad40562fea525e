using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The equipment list of the library screen; a tapped equipment opens its detail.
/// </summary>
public class EquipLibraryList : EquipListBase
{
	MonsterLibrary libraryRoot;

	public void SetView(bool flag) { NGUITools.SetActive(gameObject, flag); }
	public void SetReceiver(MonsterLibrary root) { libraryRoot = root; }

	/// <summary>
	/// The sorts that read the master alone: the library's pieces have no user row.
	/// </summary>
	protected override Define.EquipSortType[] GetSortValues()
	{
		return new Define.EquipSortType[] { Define.EquipSortType.LiblaryId, Define.EquipSortType.EquipType, Define.EquipSortType.Rare };
	}

	protected override bool CheckFilter(EquipJoin ej)
	{
		return ej.mst != null;
	}

	/// <summary>
	/// The equipment known from GetEquipLibrary (held or not), filtered, in library order or the chosen sort.
	/// </summary>
	protected override List<EquipJoin> SortedEquipJoins()
	{
		var flags = FilterFlags;
		var ejs = EquipManager.JoinOfLibrary().Where(c => FilterEquipJoin(c, flags));
		return SortEquipJoin(SortEquipJoin(ejs, Define.EquipSortType.LiblaryId), NowSortType).ToList();
	}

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
