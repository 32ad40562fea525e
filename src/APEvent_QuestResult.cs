using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Quest result screen: the treasure window, the friend request to the helper and the raid
/// boss window, each ending its step of the battle result flow.
/// </summary>
public class APEvent_QuestResult : AttachPrefabEvent_Base {

	public enum objectType {
		ResultWindow,
		Treasure_List,
		Treasure_Item,
		Treasure_Effect,
		coin,
		FriendWindow,
		friend_name,
		RaidBossWindow,
		boss_damage,
	}

	static APEvent_QuestResult instance;
	static Dictionary<objectType, GameObject> listObject = new Dictionary<objectType, GameObject> ();

	public float treasure_interval = 0.3f;
	public float raidboss_window_time = 2f;

	/// <summary>
	/// The handler of the result screen (made on it, or alone, when the screen has none).
	/// </summary>
	public static APEvent_QuestResult getInstance () {
		if (instance == null) {
			QuestResult result = LocationEntityBase<QuestResult>.getInstance ();
			GameObject host = result != null ? result.gameObject : new GameObject (":APEvent_QuestResult");
			instance = host.GetComponent<APEvent_QuestResult> () ?? host.AddComponent<APEvent_QuestResult> ();
		}
		return instance;
	}

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		if (instance == this) {
			instance = null;
		}
	}

	static QuestCheckTelegram telegram {
		get { return LocationEntityBase<Quest>.getInstance () == null ? null : LocationEntityBase<Quest>.getInstance ().questtelegram; }
	}

	GameObject get (objectType type) {
		GameObject o;
		return listObject.TryGetValue (type, out o) && o ? o : null;
	}

	void SetTarget_QuestResult (VALVORIASendMessageTelegram args) {
		string[] splited = args.Parameter.Split (',');
		listObject[MyRefretion.parseEnum<objectType> (splited[0])] = args.gameObject;
		args.gameObject.SetActive (splited.Length > 1 && bool.Parse (splited[1]));
	}

	void setLabel (objectType type, string text) {
		GameObject o = get (type);
		UILabel label = o == null ? null : o.GetComponentInChildren<UILabel> (true);
		if (label != null) {
			label.text = text;
		}
	}

	public QuestCooper getHelper () {
		return telegram == null ? null : telegram.helper;
	}

	public bool isHelper () {
		QuestCooper helper = getHelper ();
		return helper != null && !string.IsNullOrEmpty (helper.gameuserId);
	}

	public bool isRaidBoss () {
		return APEvent_Lobby_DungeonRaidTop.isRaidBattle ();
	}

	/// <summary>
	/// Shows the coins and opens one box per treasure (those got before first, then the new
	/// ones); the step ends when every box has shown.
	/// </summary>
	public void LoadResultWindow () {
		StartCoroutine (resultWindowCoroutine ());
	}

	IEnumerator resultWindowCoroutine () {
		// The step ends from a later frame: the result loop sets the Run state after this Ini call.
		yield return true;
		if (get (objectType.ResultWindow)) {
			get (objectType.ResultWindow).SetActive (true);
		}
		if (telegram != null) {
			setLabel (objectType.coin, telegram.coinCount.Param.ToString ());
		}
		APEvent_QuestResult_TreasureController.ClearAnimParam ();
		var boxes = new List<APEvent_QuestResult_TreasureController> ();
		QuestEndResult result = LoadJsons_QuestEnd.getResultData ();
		GameObject origin = get (objectType.Treasure_Item);
		GameObject root = get (objectType.Treasure_List);
		if (result != null && origin != null && root != null) {
			var treasures = (result.alreadyChallengeList ?? new List<QuestTresure> ()).Select (c => new { t = c, isnew = false })
				.Concat ((result.challengeRewardList ?? new List<QuestTresure> ()).Select (c => new { t = c, isnew = true }));
			float wait = 0f;
			foreach (var t in treasures) {
				GameObject copy = FactoryPrefab.Create (origin, root);
				var box = copy.GetComponent<APEvent_QuestResult_TreasureController> () ?? copy.AddComponent<APEvent_QuestResult_TreasureController> ();
				box.mGetTreasure = t.t;
				box.mIsNew = t.isnew;
				box.effect = get (objectType.Treasure_Effect);
				box.OpenWaitTime = (wait += treasure_interval);
				copy.SetActive (true);
				boxes.Add (box);
			}
			UIGrid grid = root.GetComponent<UIGrid> ();
			if (grid) {
				grid.repositionNow = true;
			}
		}
		while (boxes.Any (c => c != null && !c.IsEnd)) {
			yield return true;
		}
		BattleTurnController.instance.changeState_resultWindowEnd ();
	}

	/// <summary>
	/// Offers a friend request to the helper; without the window it is skipped.
	/// </summary>
	public void LoadFrinedInvite () {
		GameObject window = get (objectType.FriendWindow);
		if (window == null) {
			Event_Select_FriendNo ();
			return;
		}
		setLabel (objectType.friend_name, getHelper ().nickname);
		window.SetActive (true);
	}

	public void Event_Select_FriendYes () {
		var request = gameObject.AddComponent<LoadJsons_RequestFriend> ();
		request.gameuser_id = getHelper ().gameuserId;
		request.onFinish = Event_Select_FriendNo;
		request.onError = Event_Select_FriendNo;
	}

	public void Event_Select_FriendNo () {
		if (get (objectType.FriendWindow)) {
			get (objectType.FriendWindow).SetActive (false);
		}
		BattleTurnController.instance.changeState_resultFriendEnd ();
	}

	/// <summary>
	/// Shows the damage dealt to the raid boss for a while.
	/// </summary>
	public void LoadRaidBossWindow () {
		StartCoroutine (raidBossCoroutine ());
	}

	IEnumerator raidBossCoroutine () {
		yield return null;
		GameObject window = get (objectType.RaidBossWindow);
		if (window != null) {
			if (telegram != null) {
				setLabel (objectType.boss_damage, telegram.boss_damage.Param.ToString ());
			}
			window.SetActive (true);
			yield return new WaitForSeconds (raidboss_window_time);
			window.SetActive (false);
		}
		BattleTurnController.instance.changeState_resultRaidBossEnd ();
	}
}
