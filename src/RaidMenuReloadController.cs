using System.Collections;
using UnityEngine;

/// <summary>
/// Raid boss list of the raid top: reloads the bosses now and then and builds one list item per
/// boss (each item's handler gets its boss).
/// </summary>
public class RaidMenuReloadController : MonoBehaviour
{
	public float reload_interval = 30f;

	void OnEnable()
	{
		StartCoroutine(reloadLoop());
	}

	IEnumerator reloadLoop()
	{
		while (true)
		{
			var loader = gameObject.AddComponent<LoadJsons_RaidBossList>();
			while (!loader.isLoaded())
			{
				yield return true;
			}
			buildList();
			Destroy(loader);
			yield return new WaitForSeconds(reload_interval);
		}
	}

	/// <summary>
	/// The items follow the handler that owns this list (raid top or PvP top).
	/// </summary>
	void buildList()
	{
		bool pvp = GetComponentInParent<APEvent_Lobby_DungeonPvPTop>() != null;
		var container = new extraPanel_container<RaidBossList> {
			list_root_object = pvp ? APEvent_Lobby_DungeonPvPTop.getListObject(APEvent_Lobby_DungeonPvPTop.objectType.RaidMenu_Window) : APEvent_Lobby_DungeonRaidTop.getListObject(APEvent_Lobby_DungeonRaidTop.objectType.RaidMenu_Window),
			origin_item_object = pvp ? APEvent_Lobby_DungeonPvPTop.getListObject(APEvent_Lobby_DungeonPvPTop.objectType.RaidMenu_Item) : APEvent_Lobby_DungeonRaidTop.getListObject(APEvent_Lobby_DungeonRaidTop.objectType.RaidMenu_Item),
			apevent = pvp ? typeof(APEvent_Lobby_DungeonPvPTop) : typeof(APEvent_Lobby_DungeonRaidTop),
			loadtarget = "SetTarget_RaidTopList",
			getCollection = LoadJsons_RaidBossList.getSortList,
		};
		container.loaditem = pvp ? (object)APEvent_Lobby_DungeonPvPTop.objectType.RaidMenu_Item : APEvent_Lobby_DungeonRaidTop.objectType.RaidMenu_Item;
		int count = APEvent_Lobby_Dungeon.CreateListItems(container).Count;
		APEvent_Lobby_DungeonRaidTop.mListCountBack = APEvent_Lobby_DungeonRaidTop.mListCount;
		APEvent_Lobby_DungeonRaidTop.mListCount = count;
		APEvent_Lobby_DungeonRaidTop.mListReloaded = true;
	}
}
