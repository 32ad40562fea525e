using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Dungeon tab handler: the current category, quest and helper, the dungeon panel history,
/// the banners and the hand-offs to the co-op, raid and quest-start states.
/// </summary>
public class APEvent_Lobby_Dungeon : IAPEvent_Lobby_Dungeon {

	public enum objectMainType {
		None,
		Map,
		BgCollider,
		Banner,
	}

	public enum objectType {
		None,
		Section_Label,
		Category_Label,
		Banner,
		ScrollView,
		ScrollBar,
		QuestIcon,
	}

	public enum BannerentryState {
		none,
		Reserve,
		Entry,
		Finish,
	}

	public enum AttachBannerMode {
		dungeon,
		purchase,
	}

	public class BannerOrder {
		public AttachBannerMode bannermode;
		public GameObject box;
		public VALVORIASendMessageTelegram arg;
		public BannerList.CategoryEnum category;
		public string toucheventname;
		public int length;
		public Action callback;
		public MonoBehaviour from;
	}

	public static readonly string methodname_Load_RaidConfirm = "Load_RaidConfirm";
	public static readonly string methodname_Load_RaidRanking = "Load_RaidRanking";
	public static readonly string methodname_Load_RaidHistroy = "Load_RaidHistroy";
	public static readonly string methodname_Load_Coop = "Load_Coop";

	public static bool isQeustContinue;
	public static bool mSelectPrevEnable = true;

	public BannerList myBanner;

	static LobbyDungeonCurrent current {
		get { return Lobby_Dungeon.getInstance () ? Lobby_Dungeon.getInstance ().currentData : null; }
	}

	public static QuestCooper current_cooper {
		get { return current == null ? null : current.current_cooper; }
		set { if (current != null) current.current_cooper = value; }
	}

	/// <summary>
	/// The category picked by current_categ_index (the last played map when nothing was picked).
	/// </summary>
	public static QuestCategList current_categ {
		get {
			if (current == null) {
				return null;
			}
			string key = string.IsNullOrEmpty (current.current_categ_index) ? current.categ_default : current.current_categ_index;
			QuestCategList categ = QuestCategTrn.mergeMaster ().Values.FirstOrDefault (c => c.mapId == key);
			return categ ?? current.changed_last_category.categ;
		}
	}

	public static QuestDataCombine current_quest_combine {
		get { return current == null ? new QuestDataCombine () : current.current_quest_combine; }
	}

	/// <summary>
	/// Called on entering the dungeon tab: a category other than the one the quest lists were
	/// loaded for (changed_last_category: the last played map's, as the dungeon loads them) asks
	/// the lists to reload for it.
	/// </summary>
	public static void Event_Select_ChangeCategory () {
		if (current == null) {
			return;
		}
		QuestCategList categ = current_categ;
		if (categ == null || categ.mapId == current.changed_last_category.categ.mapId) {
			return;
		}
		current.reload_quest_list = true;
		var combine = new QuestDataCombine { categ = categ };
		current.changed_last_category = combine;
		GameObject lobby = LocationEntityBase<Lobby>.getInstance ().gameObject;
		if (lobby.GetComponent<LoadJsons_QuestList> ())
			lobby.GetComponent<LoadJsons_QuestList> ().setCategory (combine);
		if (lobby.GetComponent<LoadJsons_QuestListSub> ())
			lobby.GetComponent<LoadJsons_QuestListSub> ().setCategory (combine);
		// The user's parts and quests are those of one map: they load anew for the category, then the map shows them.
		if (lobby.GetComponent<LoadJsons_QuestListTrn> ())
			GameObject.DestroyImmediate (lobby.GetComponent<LoadJsons_QuestListTrn> ());
		if (lobby.GetComponent<LoadJsons_QuestListSubTrn> ())
			GameObject.DestroyImmediate (lobby.GetComponent<LoadJsons_QuestListSubTrn> ());
		var parts = lobby.AddComponent<LoadJsons_QuestListTrn> ().setCategory (combine);
		var quests = lobby.AddComponent<LoadJsons_QuestListSubTrn> ().setCategory (combine);
		QueboxCollection.createQueboxAndAddQue ("Event_Select_ChangeCategory." + categ.mapId + "." + Time.frameCount, () => parts.isLoaded () && quests.isLoaded (), () => {
			if (current != null) {
				current.reload_quest_list = false;
			}
			APEvent_QuestMap.LoadQuestMap ();
		});
	}

	/// <summary>
	/// The map of the first event category of the type (1 daily, 2 advent) becomes the dungeon's,
	/// as a picked area does, and the map is shown under the panel (the menu hid it).
	/// </summary>
	public static void ShowEventCategory (int type) {
		Dictionary<string, QuestCategList> events = QuestCategTrn.getEventCategory ();
		QuestCategList categ = events == null ? null : events.Values.FirstOrDefault (c => c.type == type);
		LLState_Lobby_Dungeon dungeon = LocationEntityBase<BackGroundFrame>.getInstance ().getAdditionStateInstance<LLState_Lobby_Dungeon> ();
		if (categ == null || current == null || dungeon == null) {
			return;
		}
		dungeon.callActive ();
		current.current_categ_index = categ.mapId;
		if (current.current_categ_button) {
			current.current_categ_button.text = categ.name;
		}
		Event_Select_ChangeCategory ();
	}

	/// <summary>
	/// Opens a dungeon child state; with addpanel it goes on the panel history (the dungeon top
	/// first, when the history is empty) so that back returns here. The raid top puts itself on
	/// the history when it is opened.
	/// </summary>
	public static void changeDungeonState (Type t, bool addpanel) {
		bool selfadds = t == typeof(LLState_Lobby_DungeonRaidTop);
		if ((addpanel || selfadds) && PanelChangeControllerCollection.currentPanel == null) {
			PanelChangeControllerCollection.addPanel (new PanelChangeContainer { type = typeof(LLState_Lobby_Dungeon) });
		}
		if (addpanel && !selfadds) {
			PanelChangeControllerCollection.addPanel (new PanelChangeContainer { type = t });
		}
		APEvent_Lobby_ChildBase.changeState (t);
	}

	public static bool havePrevPanel () {
		return PanelChangeControllerCollection.prevPanel != null;
	}

	public static void prevDungeronState () {
		PanelChangeContainer prev = PanelChangeControllerCollection.prevPanel;
		if (prev == null) {
			return;
		}
		PanelChangeControllerCollection.RemovePrev ();
		if (prev.type == typeof(LLState_Lobby_DungeonRaidTop)) {
			PanelChangeControllerCollection.RemovePrev ();
		}
		APEvent_Lobby_ChildBase.changeState (prev.type);
	}

	/// <summary>
	/// Back one panel, or to the dungeon top when there is none; does nothing while back is
	/// disabled.
	/// </summary>
	public static void StaticEvent_Select_Prev () {
		if (!mSelectPrevEnable) {
			return;
		}
		setBgCollider (true);
		if (havePrevPanel ()) {
			prevDungeronState ();
		} else {
			PanelChangeControllerCollection.Reset ();
			APEvent_Lobby_ChildBase.changeState (typeof(LLState_Lobby_Dungeon));
		}
	}

	public virtual void Event_Select_Prev () {
		StaticEvent_Select_Prev ();
	}

	/// <summary>
	/// Turns the colliders of the map background on or off, so a popup over it takes the taps.
	/// </summary>
	public static void setBgCollider (bool enable) {
		if (current == null || !current.listMainObject.ContainsKey (objectMainType.BgCollider)) {
			return;
		}
		GameObject bg = current.listMainObject[objectMainType.BgCollider];
		if (bg) {
			foreach (Collider c in bg.GetComponentsInChildren<Collider> (true)) {
				c.enabled = enable;
			}
		}
	}

	void SetTarget_DungeonMain (VALVORIASendMessageTelegram args) {
		string[] splited = args.Parameter.Split (',');
		objectMainType type = MyRefretion.parseEnum<objectMainType> (splited[0]);
		if (current != null) {
			current.listMainObject[type] = args.gameObject;
		}
		if (splited.Length > 1) {
			args.gameObject.SetActive (bool.Parse (splited[1]));
		}
		if (type == objectMainType.Map) {
			APEvent_QuestMap.LoadQuestMap ();
		}
	}

	void SetTarget_Dungeon (VALVORIASendMessageTelegram args) {
		string[] splited = args.Parameter.Split (',');
		objectType type = MyRefretion.parseEnum<objectType> (splited[0]);
		if (current != null) {
			current.listObject[type] = args.gameObject;
		}
		if (splited.Length > 1) {
			args.gameObject.SetActive (bool.Parse (splited[1]));
		}
		if (type == objectType.QuestIcon) {
			APEvent_QuestMap.LoadQuestMap ();
		}
		if (type == objectType.Category_Label && current != null) {
			current.current_categ_button = args.gameObject.GetComponentInChildren<UILabel> ();
			if (current.current_categ_button && current_categ != null) {
				current.current_categ_button.text = current_categ.name;
			}
		}
	}

	void Attach_Texture_Banner (VALVORIASendMessageTelegram arg) {
		if (!Lobby_Dungeon.getInstance ()) {
			return;
		}
		bannerobject = arg;
		arg.gameObject.SetActive (false);
		LoadDungeonBanner (true);
	}

	static VALVORIASendMessageTelegram bannerobject;

	/// <summary>
	/// Builds the dungeon banners now when the dungeon is shown, else once it is next shown.
	/// </summary>
	public static void LoadDungeonBanner (bool isNewLoad) {
		Lobby_Dungeon dungeon = Lobby_Dungeon.getInstance ();
		if (!dungeon || bannerobject == null || !bannerobject.gameObject) {
			return;
		}
		if (!isNewLoad && dungeon.setbannerentry == BannerentryState.Finish) {
			return;
		}
		Action action = () => {
			dungeon.setbannerentry = BannerentryState.Entry;
			VALVORIAHomeBannerButton.attachBannerJsonToWait ("Attach_Texture_Banner." + Time.frameCount, () => {
				if (dungeon.bannerbox) {
					GameObject.DestroyImmediate (dungeon.bannerbox);
				}
				dungeon.bannerbox = FactoryPrefab.Initialize (new GameObject (".dungeon.bannerbox"), bannerobject.gameObject.transform.parent.gameObject);
				Attach_Texture_Banner_Static (new BannerOrder {
					bannermode = AttachBannerMode.dungeon,
					box = dungeon.bannerbox,
					arg = bannerobject,
					category = BannerList.CategoryEnum.Event,
					toucheventname = "Event_Select_Bannar",
					length = int.MaxValue,
					callback = () => dungeon.setbannerentry = BannerentryState.Finish,
					from = dungeon,
				});
			}, dungeon);
		};
		if (dungeon.gameObject.activeInHierarchy) {
			action ();
		} else if (dungeon.setbannerentry != BannerentryState.Reserve) {
			dungeon.setbannerentry = BannerentryState.Reserve;
			Action once = null;
			once = () => {
				dungeon.OnCallActive -= once;
				action ();
			};
			dungeon.OnCallActive += once;
		}
	}

	/// <summary>
	/// One copy of the order's template per banner of its category (up to length), each with its
	/// atlas sprite and a touch handler that knows its banner; the callback runs when all are set.
	/// </summary>
	public static void Attach_Texture_Banner_Static (BannerOrder order) {
		order.from.StartCoroutine (attachBanners (order));
	}

	static IEnumerator attachBanners (BannerOrder order) {
		string category = order.category.ToString ();
		var banners = LoadJsons_BannerList.getBanner ().Select (c => c.Value)
			.Where (c => c.Category == category && c.State != null)
			.OrderBy (c => c.Order).Take (order.length).ToList ();
		GameObject origin = order.arg.gameObject;
		foreach (BannerList banner in banners) {
			GameObject copy = FactoryPrefab.Create (origin, order.box);
			copy.name = string.Format ("{0}.{1}", origin.name, banner.Image);
			MonoBehaviour handler;
			if (order.bannermode == AttachBannerMode.purchase) {
				var h = copy.AddComponent<APEvent_PurchaseSelectProduct> ();
				h.myBanner = banner;
				handler = h;
			} else {
				var h = copy.AddComponent<APEvent_Lobby_Dungeon> ();
				h.myBanner = banner;
				handler = h;
			}
			LPDNGUI.AddEventTrigger (copy, handler, order.toucheventname);

			var loader = new FactoryAssetFromAssetBundle<UIAtlas> ();
			order.from.StartCoroutine (loader.loadAsync (banner.Bundle, banner.Atlas));
			while (!loader.isLoaded) {
				yield return true;
			}
			UISprite spr = copy.GetComponentInChildren<UISprite> (true) ?? copy.AddComponent<UISprite> ();
			spr.atlas = loader.LoadAsyncResult;
			spr.spriteName = banner.Image;
			copy.SetActive (true);
		}
		UIGrid grid = order.box.GetComponentInParent<UIGrid> ();
		if (grid) {
			grid.repositionNow = true;
		}
		if (order.callback != null) {
			order.callback ();
		}
	}

	void Event_Select_Bannar () {
		APEvent_Lobby_Home.Event_Select_Bannar_Static (myBanner, Lobby_Dungeon.getInstance ().gameObject);
	}

	void Event_Select_Menu () {
		changeDungeonState (typeof(LLState_Lobby_DungeonMenu), false);
	}

	void Load_Coop (object from) {
		changeDungeonState (typeof(LLState_Lobby_DungeonCoop), true);
	}

	void Load_RaidRanking (object from) {
		changeDungeonState (typeof(LLState_Lobby_DungeonRaidRanking), true);
	}

	void Load_RaidHistroy (object from) {
		changeDungeonState (typeof(LLState_Lobby_DungeonRaidHistory), true);
	}

	/// <summary>
	/// Starts the raid against the chosen boss with the chosen helper and deck.
	/// </summary>
	void Load_RaidConfirm (raidQuest_container container) {
		RaidBossList boss = APEvent_Lobby_DungeonRaidTop.mCurrentBossList;
		if (boss == null) {
			if (container.ErrAction != null) container.ErrAction ();
			return;
		}
		int deck = QuestTeamSelectRoot.instance != null ? QuestTeamSelectRoot.instance.nowDeckId : 1;
		QuestCooper helper = current_cooper ?? new QuestCooper { inventoryLeader = new TrnMonster () };
		BackGroundFrame.additive_state = new LLState_RaidCheck (boss.uniqueId, container.Stamina, int.Parse (boss.questId), boss.level, helper, deck, container.ErrAction);
	}
	/// <summary>
	/// One copy of the container's item template per entry of its collection, under its list root:
	/// the copy's handler (apevent) gets the entry as currentdata, its named parts are filled by the
	/// handler's loadtarget method, and a tap calls the handler's Event_Select_EntryOf_{loaditem}.
	/// Copies of an earlier build are removed first.
	/// </summary>
	public static List<GameObject> CreateListItems<T> (extraPanel_container<T> c) where T : ISetting {
		var items = new List<GameObject> ();
		GameObject origin = c.getItemObject != null ? c.getItemObject () : c.origin_item_object;
		GameObject root = c.getPanelObject != null ? c.getPanelObject () : c.list_root_object;
		if (origin == null || root == null || c.getCollection == null) {
			return items;
		}
		origin.SetActive (false);
		string head = origin.name + ".";
		foreach (Transform old in root.transform.Cast<Transform> ().ToList ()) {
			if (old.name.StartsWith (head)) {
				GameObject.Destroy (old.gameObject);
			}
		}
		Type enumtype = c.loaditem.GetType ();
		foreach (var pair in c.getCollection ()) {
			GameObject copy = FactoryPrefab.Create (origin, root);
			copy.name = head + pair.Key;
			var handler = (copy.GetComponent (c.apevent) ?? copy.AddComponent (c.apevent)) as IAPEvent_Lobby_Dungeon;
			handler.currentdata = pair.Value;
			copy.SetActive (true);
			string method = c.loadtarget as string;
			if (!string.IsNullOrEmpty (method) && enumtype.IsEnum) {
				foreach (Transform part in copy.GetComponentsInChildren<Transform> (true)) {
					if (part != copy.transform && Enum.IsDefined (enumtype, part.name)) {
						handler.SendMessage (method, new VALVORIASendMessageTelegram { gameObject = part.gameObject, Parameter = part.name }, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			LPDNGUI.AddEventTrigger (copy, handler, "Event_Select_EntryOf_" + c.xml_node_string);
			items.Add (copy);
		}
		UIGrid grid = root.GetComponent<UIGrid> ();
		if (grid) {
			grid.repositionNow = true;
		}
		return items;
	}
}
