/*
 * Fills a raid boss history screen from XML-driven messages: each UI object sends
 * SetTarget_RaidHistoryList a comma-separated parameter, which registers the object in the static
 * listObject table and fills its label from currentdata. The RaidHistory object passes the
 * registered RaidHistory_Item and RaidHistory_Window to CreateListItems, with
 * SetTarget_RaidHistoryList named as the load target. getListObject returns null for those two
 * until they have registered. Each boss_name row stores its unique id in unique_id_list, where
 * ClickDetail later reads it to open the participant window. An empty history shows a dialog whose
 * OK button sends the back handler to mRootObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

internal class APEvent_Lobby_DungeonRaidHistory : IAPEvent_Lobby_Dungeon
{
	// メソッド名のキャッシュ
	public static readonly string methodname_BtnEvent_Select_Back = "BtnEvent_Select_Back";

	public enum ViewMode
	{
		Top,
		Exit
	}

	// 描画オブジェクトの参照を辞書に登録
	static Dictionary<APEvent_Lobby_DungeonRaidHistory.objectType, GameObject> listObject = new Dictionary<APEvent_Lobby_DungeonRaidHistory.objectType, GameObject>();


	// XMLのオブジェクトのIDとユニークIDのリスト
	static Dictionary<string, string> unique_id_list = new Dictionary<string, string>();

	// メインのパネル自体
	public static GameObject mRootObj {
		get;
		set;
	}
	// 最後に選択したレイドボスモンスター名
	public static RaidBossList mCurrentBossList {
		get;
		set;
	}

	/// <summary>
	/// Forces mSelectPrevEnable on only for the StaticEvent_Select_Prev call, then restores the
	/// saved value, so the back step runs whatever the flag was and the shared flag is left as
	/// found.
	/// </summary>
	void BtnEvent_Select_Back()
	{
		bool flag = APEvent_Lobby_Dungeon.mSelectPrevEnable;
		APEvent_Lobby_Dungeon.mSelectPrevEnable = true;
		APEvent_Lobby_Dungeon.StaticEvent_Select_Prev();
		APEvent_Lobby_Dungeon.mSelectPrevEnable = flag;
	}

    // ホームへの移動
	void BtnEvent_Select_Home()
	{
		// mBack2Back is cleared before the raid top view goes to Exit; when no APEvent_Lobby is
		// found under the current location, only the view change happens.
		APEvent_Lobby_DungeonRaidTop.mBack2Back = false;
		APEvent_Lobby_DungeonRaidTop.SetView(APEvent_Lobby_DungeonRaidTop.ViewMode.Exit);

		// レイドクエスト一覧に戻る処理
		APEvent_Lobby aPEvent_Lobby = LocationEntityBase<BackGroundFrame>.getInstance().state.location_instance.GetComponentInChildren<APEvent_Lobby>();

		if (aPEvent_Lobby != null) {
			aPEvent_Lobby.SendMessage("Event_Select_Home");
		}
	}

	void Event_Select_EntryOf_RaidHistory_Item()
	{
		Debug.Log(" ------[ Push ( APEvent_Lobby_DungeonRaidHistory::Event_Select_EntryOf_RaidMenu_Item ) ] --> {0}", base.name);
	}

	// カメラGameObj
	public static GameObject mRootCamera {
		get;
		set;
	}

	/// <summary>
	/// mRootObj is this component's own object; the empty-history dialog's OK action sends the back
	/// message to it, so it must be set before that dialog closes.
	/// </summary>
	void ToXml_SetCamera(VALVORIASendMessageTelegram args)
	{
		// メインパネル情報の取得 ...
		mRootObj = base.gameObject;
	}

	void SetTarget_RaidHistoryList(VALVORIASendMessageTelegram args)
	{
		// The as-cast yields null when currentdata is not a RaidBossHistoryList; only the
		// per-field cases read it.
		RaidBossHistoryList raidBossHistoryList = currentdata as RaidBossHistoryList;
		GameObject gameObject = args.gameObject;
		// Parameter is "objectType[,active]", e.g. "level,false" registers the object as level and
		// deactivates it; the first part must name an objectType member.
		string[] array = args.Parameter.Split(new char[] {
			','
		});
		APEvent_Lobby_DungeonRaidHistory.listObject[MyRefretion.parseEnum<APEvent_Lobby_DungeonRaidHistory.objectType>(array[0])] = args.gameObject;
		if (array.Length > 1) {
			args.gameObject.SetActive(bool.Parse(array[1]));
		}

		// Turns a null field into an empty label instead of calling ToString on null, e.g. a
		// missing name shows as blank.
		Func<object, string> func = (object _inparam) => { if (_inparam == null) _inparam = string.Empty; return _inparam.ToString(); };
		switch (MyRefretion.parseEnum<APEvent_Lobby_DungeonRaidHistory.objectType>(array[0])) {
		case APEvent_Lobby_DungeonRaidHistory.objectType.boss_name:
			gameObject.GetComponentInChildren<UILabel>().text = func(raidBossHistoryList.name).ToString();

			// みんなの状況
			string boss_name = gameObject.transform.parent.name;
			// Removing an existing key first keeps Add from throwing when the same row is filled
			// again.
			if (APEvent_Lobby_DungeonRaidHistory.unique_id_list.ContainsKey(boss_name)) {
				APEvent_Lobby_DungeonRaidHistory.unique_id_list.Remove(boss_name);
			}
			APEvent_Lobby_DungeonRaidHistory.unique_id_list.Add(boss_name, func(raidBossHistoryList.uniqueId).ToString());
			break;

		case APEvent_Lobby_DungeonRaidHistory.objectType.store:
			// Without a date the label keeps its current text; otherwise the JST time is shown
			// with the hour padded to two characters and the minute as two digits, e.g. hour 9,
			// minute 5 gives " 9:05".
			if (raidBossHistoryList.date != null) {
				System.DateTime jstTime = raidBossHistoryList.date.GetJstTime();
				gameObject.GetComponentInChildren<UILabel>().text = string.Format("{0,2}月{1,2}日 {2,2}:{3:d2}", jstTime.Month, jstTime.Day, jstTime.Hour, jstTime.Minute);
			}
			break;

		case APEvent_Lobby_DungeonRaidHistory.objectType.level:
			gameObject.GetComponentInChildren<UILabel>().text = func(raidBossHistoryList.level).ToString();
			break;

		case APEvent_Lobby_DungeonRaidHistory.objectType.hp:
			gameObject.GetComponentInChildren<UILabel>().text = func(raidBossHistoryList.maxHp).ToString();
			break;

		case APEvent_Lobby_DungeonRaidHistory.objectType.discover:
			gameObject.GetComponentInChildren<UILabel>().text = func(raidBossHistoryList.discover).ToString();
			break;

		case APEvent_Lobby_DungeonRaidHistory.objectType.participate:
			gameObject.GetComponentInChildren<UILabel>().text = func(raidBossHistoryList.participant).ToString();
			break;

		case APEvent_Lobby_DungeonRaidHistory.objectType.RaidHistory:
			// The list: one copy of the item per boss of the history, under the window; none warns and goes back.
			APEvent_Lobby_Dungeon.CreateListItems(new extraPanel_container<RaidBossHistoryList> {
				loaditem = APEvent_Lobby_DungeonRaidHistory.objectType.RaidHistory_Item,
				apevent = typeof(APEvent_Lobby_DungeonRaidHistory),
				loadtarget = "SetTarget_RaidHistoryList",
				list_root_object = getListObject(APEvent_Lobby_DungeonRaidHistory.objectType.RaidHistory_Window),
				origin_item_object = getListObject(APEvent_Lobby_DungeonRaidHistory.objectType.RaidHistory_Item),
				getCollection = LoadJsons_RaidBossHistoryList.getList,
			});
			IsBackCheck_RaidHistory();
			break;

		// Shows the number of loaded history entries against 20, each right-aligned to two
		// characters, e.g. 7 entries give " 7 / 20".
		case APEvent_Lobby_DungeonRaidHistory.objectType.RaidHistory_MaxCount:
			gameObject.GetComponentInChildren<UILabel>().text = string.Format("{0,2} / {1,2}", Enumerable.Count(LoadJsons_RaidBossHistoryList.getList()), 20);
			break;
		}
	}

	void SetLabel(VALVORIASendMessageTelegram args)
	{
		// Only the object named Label_section takes the parameter as its text; other objects
		// receiving this message ignore it.
		if (base.name == "Label_section") {
			UILabel component = base.gameObject.GetComponent<UILabel>();
			if (component)
				component.text = args.Parameter;
		}
	}

	// 登録した GameObject の取得
	public static GameObject getListObject(APEvent_Lobby_DungeonRaidHistory.objectType type)
	{
		// Returns null for a type that SetTarget_RaidHistoryList has not registered yet.
		if (APEvent_Lobby_DungeonRaidHistory.listObject.ContainsKey(type))
			return APEvent_Lobby_DungeonRaidHistory.listObject[type];
		return null;
	}

	public static GameObject getListObject(string typename)
	{
		// Enum.Parse throws on a name that is no objectType member, while an unregistered but
		// valid type just gives null.
		APEvent_Lobby_DungeonRaidHistory.objectType type = (APEvent_Lobby_DungeonRaidHistory.objectType) Enum.Parse(typeof(APEvent_Lobby_DungeonRaidHistory.objectType), typename);
		return APEvent_Lobby_DungeonRaidHistory.getListObject(type);
	}

	public static IEnumerator coroutine_RaidHistory_ResetSc()
	{
		// The reset runs 0.1 seconds after the coroutine starts; without a registered ScrollView
		// object or its UIScrollView, nothing happens.
		yield return new WaitForSeconds(0.1f);

		GameObject scrollView = APEvent_Lobby_DungeonRaidHistory.getListObject(APEvent_Lobby_DungeonRaidHistory.objectType.ScrollView);
		if (scrollView != null) {
			UIScrollView cmp = scrollView.GetComponent<UIScrollView>();
			if (cmp != null) {
				cmp.ResetPosition();
			}
		}

		yield break;
	}

	public static void IsBackCheck_RaidHistory()
	{
		// エラーの時の警告処理
		if (Enumerable.Count(LoadJsons_RaidBossHistoryList.getList()) < 1) {

			// The message is split on commas: parts 0 and 1 become the dialog text and part 2 the
			// OK label, so it must hold at least three parts.
			string[] array = Messages.get(LocationEntityBase<Lobby_DungeonRaidTop>.getInstance().transform, "APEvent_Lobby_DungeonRaidTop.NoHistory").Split(new char[]
			{
				','
			});

			DialogController.setActive(new string[]
			{
				array[0],
				array[1]
			}, new Dictionary<DialogController.selector, DialogController.Customize>{
			{
				DialogController.selector.OK,
				new DialogController.Customize
				{
					text = array[2],action = delegate {
						DialogController.setActive(false);
						// Closing returns to the previous screen through BtnEvent_Select_Back on
						// mRootObj.
						mRootObj.SendMessage(methodname_BtnEvent_Select_Back);
					}
				}
			}}, DialogRequestManager.Request.RequestType.message);

		} else {
			// The coroutine is started on the Lobby_DungeonRaidHistory instance because this
			// method is static and has no component of its own.
			LocationEntityBase<Lobby_DungeonRaidHistory>.getInstance().StartCoroutine(coroutine_RaidHistory_ResetSc());
		}
	}

	void ToXml_SetDialog(VALVORIASendMessageTelegram args)
	{
		GameObject gameObject = args.gameObject;
		// ClickDetail reaches this controller through
		// SystemBase<RaidParticipantController>.Instance.
		gameObject.AddComponent<RaidParticipantController>();		// みんなの状況表示コントローラ

	}

	// みんなの状況をクリック
	void ClickDetail()
	{
		// Nothing opens until the controller exists and a boss_name row has stored an id under
		// this object's name.
		if (SystemBase<RaidParticipantController>.Instance != null) {
			if (APEvent_Lobby_DungeonRaidHistory.unique_id_list.ContainsKey(base.name)) {
				SystemBase<RaidParticipantController>.Instance.OpenWindow(APEvent_Lobby_DungeonRaidHistory.unique_id_list[base.name], false);
			}
		}
	}


	/// <summary>
	/// Member names are matched as text from the XML parameter's first part, so a renamed member
	/// breaks Enum.Parse in getListObject(string).
	/// </summary>
	public enum objectType
	{
		Section_Label,
		RaidHistory,
		RaidHistory_Window,
		RaidHistory_Item,
		RaidHistory_MaxCount,

		boss_name,
		store,
		level,
		hp,
		discover,
		participate,
		ScrollBar,
		ScrollView,
	}

}
