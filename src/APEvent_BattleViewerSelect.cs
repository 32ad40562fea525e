/*
 * Drives a battle viewer selection screen built from NGUI popup lists and labels. One copy of the
 * component sits on each control, and the object's name decides what it does. Every copy reads and
 * writes selection state through the shared LocationEntityBase<BattleViewerSelect> singleton:
 * OnPress refills a popup's items when it is pressed, the Event_ handlers store the chosen value
 * back, and Update copies the singleton's values into labels every frame. Quests are picked first
 * by a three-digit map id taken from XML file names under StreamingAssets\UriOfQuest, then by file
 * name, and characters are picked per slot by a fifty-wide ID prefix and then by name.
 * Event_Select_NextScene turns the chosen file name into map, part and quest numbers and, after a
 * confirmation dialog, switches to the quest state with the slot IDs as the deck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
class APEvent_BattleViewerSelect :AttachPrefabEvent_Base {

	/// <summary>
	/// Mirror of the singleton's selected map id, shown by the "mapid" label in Update.
	/// </summary>
	public string input_mapid;
	/// <summary>
	/// Mirror of the selected quest file name, shown by the "questid" label.
	/// </summary>
	public string input_othersid;
	/// <summary>
	/// One entry per slot Character01 to Character06, at index slot number minus one; allocated in
	/// Start.
	/// </summary>
	public string[] input_charaid;
	public string[] input_charaname;

	private bool charalog_flag = false;
	[SerializeField]
	GameObject isScrolling;

	Transform rootObject{
		get{
			return LocationEntityBase<BattleViewerSelect>.getInstance ().gameObject.GetComponentInChildren<UIPanel>().transform;
		}
	}
	
	void Attach_Message_Label(VALVORIASendMessageTelegram args){}

	void Start(){
		// Init runs before the list load and the default reads that follow, which read the
		// singleton's data.
		LocationEntityBase<BattleViewerSelect> .getInstance ().Init ();
		input_charaid = new string[6];
		input_charaname = new string[6];
		// Keeps only characters whose inventory_id parses to at most 800000000; a non-numeric id
		// makes int.Parse throw here.
		LocationEntityBase<BattleViewerSelect>.getInstance().GetCharacterList(mst => int.Parse(mst.inventory_id) <= 800000000);
		LocationEntityBase<BattleViewerSelect>.getInstance().CharaterInit();
		// Seeds each slot with the singleton's defaults, which stay until Update receives a
		// non-null ID or name.
		for(int i = 0; i < 6; i ++) {
			input_charaid[i] = LocationEntityBase<BattleViewerSelect>.getInstance().DefaultID(i);
			input_charaname[i] = LocationEntityBase<BattleViewerSelect>.getInstance().DefualtName(i);
		}
	}

	void OnPress(bool isDown){
		// The folder path is joined with backslash separators onto the process working directory.
		var directoryPath  = System.IO.Directory.GetCurrentDirectory() + "\\Assets\\StreamingAssets\\UriOfQuest";
		var dirInfo = new DirectoryInfo (directoryPath);

		if (gameObject.name == "Load_Bundle_FromInput") {
			List<string> prefab_id=new List<string>();
			// Dummy mode swaps the file prefix from UriOfPrefab_Quest_ to UriOfPrefab_Dummy_, and
			// the list's first entry is a header (Quest_id or Quest_Dummy_id), not an id.
			if(!LocationEntityBase<BattleViewerSelect> .getInstance ().GetDummyCheck()){
				prefab_id.Add("Quest_id");
				// Tries every id from 000 to 999 and keeps those with at least one matching XML
				// file; e.g. 7 is padded to "007" and kept if UriOfPrefab_Quest_007_1_1.xml
				// exists.
				for(int i=0; i<=999; i++) {
					string id = i.ToString();
					id = id.PadLeft(3, '0');
					var eachAreaFiles = dirInfo.GetFiles("UriOfPrefab_Quest_"+id+"_*.xml");
					if(eachAreaFiles.Count() > 0) {
						prefab_id.Add(id);
					} else {
					}
				}
			}else{
				prefab_id.Add("Quest_Dummy_id");
				for(int i=0; i<=999; i++) {
					string id = i.ToString();
					id = id.PadLeft(3, '0');
					var eachAreaFiles = dirInfo.GetFiles("UriOfPrefab_Dummy_"+id+"_*.xml");
					if(eachAreaFiles.Count() > 0) {
						prefab_id.Add(id);
					} else {
					}
				}
			}
			GetComponentInChildren<UIPopupList>().items = prefab_id.ToList();
		}
		
		if (gameObject.name == "Load_Quest_FromInput") {
			var id = LocationEntityBase<BattleViewerSelect> .getInstance ().GetID ();

			if (id != null || id != string.Empty) {
				if(!LocationEntityBase<BattleViewerSelect> .getInstance ().GetDummyCheck()){
					// Lists bare file names for the chosen id; the OrderBy key is the name's
					// length turned into text, so keys compare as strings.
					var prefab_path = dirInfo.GetFiles ("UriOfPrefab_Quest_"+id+"_*.xml").Select(quest_test => quest_test.Name);
					var prefab_path2 = prefab_path.OrderBy(n => n.Length.ToString());
					GetComponentInChildren<UIPopupList> ().items = prefab_path2.ToList ();
				}else{
					var prefab_path = dirInfo.GetFiles ("UriOfPrefab_Dummy_"+id+"_*.xml").Select(quest_test => quest_test.Name);
					var prefab_path2 = prefab_path.OrderBy(n => n.Length.ToString());
					GetComponentInChildren<UIPopupList> ().items = prefab_path2.ToList ();
				}
			}
			// Registers this list's parent for edge scrolling; Update moves it only while its name
			// equals the singleton's object flag.
			isScrolling = gameObject.transform.parent.gameObject;
			LocationEntityBase<BattleViewerSelect> .getInstance ().SetObjflag (isScrolling.name);
		}

		if (gameObject.name == "Load_Character_Input") {
			List<string> chara_input = new List<string>();
			int size = LocationEntityBase<BattleViewerSelect> .getInstance ().SizeCharacter ();
			int serch_front3 = 100;
			int serch_back2 = 100;
			// This walks the character IDs and a three-digit prefix counter (starting at 100)
			// together. The scan assumes the IDs are ordered by prefix. A matching ID moves x on.
			// A non-matching ID moves the prefix on by one, and the x-- makes the next pass
			// re-check that same ID. A bucket label is added when the counter sits on a step
			// of 50 (100, 150, 200, ...) without matching, or ends the scan on one. For example, IDs starting 100 then 120:
			// "100" matches, then 120 mismatches at 100, so "100" is added and the counter climbs
			// to 120.
			for (int x = 0; x < size; x++) {
				string id = LocationEntityBase<BattleViewerSelect> .getInstance ().GetCharaID (x);
				if(id.StartsWith(serch_front3.ToString())){
					continue;
				}else if(serch_front3 == serch_back2){
					chara_input.Add(serch_front3.ToString());
					serch_back2 += 50;
				}
				serch_front3 ++;
				x--;
			}
			// Handles the last prefix: if no mismatch moved the counter off a bucket step, that
			// step is added, e.g. when every ID starts with "100" the counter ends at 100 and
			// "100" is the only entry. With no IDs nothing is added.
			if (size > 0 && serch_front3 == serch_back2) {
				chara_input.Add(serch_front3.ToString());
			}
			GetComponentInChildren<UIPopupList>().items = chara_input.ToList();
		}

		if (gameObject.name == "Load_Character_List") {
			List<string> chara_list = new List<string>();
			// The slot number comes from the grandparent's name, e.g. "Character03" becomes 3 once
			// "Character0" is removed.
			string tmpstr = gameObject.transform.parent.gameObject.transform.parent.name;
			int location = int.Parse (tmpstr.Replace("Character0",string.Empty));

			// select_no holds the prefix chosen for this slot in the Load_Character_Input list;
			// without one no names are offered and OnClick shows a dialog instead.
			if (LocationEntityBase<BattleViewerSelect> .getInstance ().select_no [location - 1] != null) {
				int top_num = int.Parse (LocationEntityBase<BattleViewerSelect> .getInstance ().select_no[location - 1]);
				// Each prefix covers fifty values: choosing "150" keeps IDs whose first three
				// digits are 150 to 199, matching the buckets built for Load_Character_Input.
				int under_num = top_num + 50;

				int size = LocationEntityBase<BattleViewerSelect> .getInstance ().SizeCharacter ();

				for (int x = 0; x < size; x++) {
					string id = LocationEntityBase<BattleViewerSelect> .getInstance ().GetCharaID (x);
					// Every character ID needs three leading digits; a shorter or non-numeric
					// prefix throws.
					int search_space = int.Parse (id.Substring (0, 3));
					if (top_num <= search_space && search_space < under_num) {
						// Takes the entry at the same index from character_name, so IDs and names
						// must stay aligned.
						chara_list.Add (LocationEntityBase<BattleViewerSelect> .getInstance ().character_name [x]);
					}
				}

				GetComponentInChildren<UIPopupList> ().items = chara_list.ToList();
				isScrolling = gameObject.transform.parent.gameObject;
				LocationEntityBase<BattleViewerSelect> .getInstance ().SetObjflag (isScrolling.name);
			} else {
				charalog_flag = true;
			}
		}
	}

	void OnClick(){

		if (gameObject.name == "Load_Quest_FromInput") {
			var id = LocationEntityBase<BattleViewerSelect> .getInstance ().GetID ();
			// Both checks only warn: null means no map id was picked, and "Quest_id" is the header
			// entry of the bundle list.
			if (id == null) {
				// Messages.get yields one string, split on commas for the dialog; the callback
				// only hides it.
				DialogController.setActive (Messages.get (LocationEntityBase<BattleViewerSelect>.getInstance().transform, 
				                                          "APEvent_BattleViewerSelect.OnClick.NonID").Split(','), 
				                            () => DialogController.setActive (false));
			}
			if (id == "Quest_id") {
				DialogController.setActive (Messages.get (LocationEntityBase<BattleViewerSelect>.getInstance().transform,
				                                          "APEvent_BattleViewerSelect.OnPress.QuestID").Split(','), 
				                            () => DialogController.setActive (false));
			}
		}
		if (gameObject.name == "Load_Character_List") {
			string tmpstr = gameObject.transform.parent.gameObject.transform.parent.name;
			int location = int.Parse (tmpstr.Replace("Character0",string.Empty));

			if (LocationEntityBase<BattleViewerSelect> .getInstance ().select_no [location - 1] == null) {
				DialogController.setActive (Messages.get (LocationEntityBase<BattleViewerSelect>.getInstance().transform, 
				                                          "APEvent_BattleViewerSelect.OnClick.Charalist").Split(','), 
				                            () => DialogController.setActive (false));
			}
		}
	}

	void Event_Load_Bundle_Button(){
	}

	void Update () {
		// Without the singleton only the label code below runs, using the last mirrored values.
		if (LocationEntityBase<BattleViewerSelect> .getInstance () != null) {
			input_mapid = LocationEntityBase<BattleViewerSelect>.getInstance().GetID();
			input_othersid = LocationEntityBase<BattleViewerSelect>.getInstance().GetName();
			for(int i = 0; i < 6; i++) {
				// Slots are overwritten only by non-null values; GetID and GetName take 1-based
				// slot numbers here.
				if(LocationEntityBase<BattleViewerSelect> .getInstance ().GetID (i + 1) != null) {
					input_charaid[i] = LocationEntityBase<BattleViewerSelect> .getInstance ().GetID (i + 1);
				}
				if(LocationEntityBase<BattleViewerSelect> .getInstance ().GetName (i + 1) != null) {
					input_charaname[i] = LocationEntityBase<BattleViewerSelect> .getInstance ().GetName (i + 1);
				}
			}
			// A name mismatch means another list took the object flag, so this one is snapped back
			// and released.
			if(isScrolling) {
				if(isScrolling.name == LocationEntityBase<BattleViewerSelect>.getInstance().GetObjflag ()) {
					// With the scroll flag raised, the list returns to its origin, stops being
					// tracked, and SetScorllFlag is called on the singleton.
					if(LocationEntityBase<BattleViewerSelect>.getInstance().GetScrollFlag()) {
						isScrolling.transform.localPosition = Vector3.zero;
						isScrolling = null;
						LocationEntityBase<BattleViewerSelect>.getInstance().SetScorllFlag();
					} else {
						Vector3 pos = Input.mousePosition;
						
						float move = 0f;
						var IsSet = (Func<bool>) (()=>
						                          isScrolling.transform.localPosition.y >= 0f);
						
						// Mouse in the top fifth of the screen gives -10 per frame, the bottom
						// fifth +10, otherwise 0; on a 1000-pixel screen y above 800 gives -10.
						if (pos.y > Screen.height * 0.8f) {
							move = -10f;
						} else if (pos.y < Screen.height * 0.2f) {
							move = 10f;
						}
						
						// Moves only while y is at or above zero, and a step below zero snaps
						// back, e.g. y 5 with move -10 gives -5, reset to 0.
						if (IsSet()) {
							
							isScrolling.transform.localPosition += new Vector3(0f, move, 0f);
							
							if (!IsSet()) {
								isScrolling.transform.localPosition = Vector3.zero;
							}
						}
					}
				} else {
					isScrolling.transform.localPosition = Vector3.zero;
					isScrolling = null;
				}
			}

			 
			
		}



		// Each copy writes only the label its object name selects; null blanks mapid and questid,
		// while character labels keep their last text.
		if (input_mapid != null && gameObject.name == "mapid") {
			gameObject.GetComponent<UILabel>().text = input_mapid;
		}
		if (input_mapid == null && gameObject.name == "mapid") {
			gameObject.GetComponent<UILabel>().text = "";
		}

		if (input_othersid != null && gameObject.name == "questid") {
			gameObject.GetComponent<UILabel>().text = input_othersid;
		}
		if (input_othersid == null && gameObject.name == "questid") {
			gameObject.GetComponent<UILabel>().text = "";
		}

		for(int i = 0; i < 6; i++) {
			// Character labels match by object name plus parent name "Character0N", with N = i +
			// 1.
			if(input_charaid[i] != null && gameObject.name == "id" && gameObject.transform.parent.gameObject.name == "Character0" + (i + 1)) {
				gameObject.GetComponent<UILabel>().text = input_charaid[i];
			}
			if(input_charaname[i] != null && gameObject.name == "character" && gameObject.transform.parent.gameObject.name == "Character0" + (i + 1)) {
				gameObject.GetComponent<UILabel>().text = input_charaname[i];
			}
		}
	}

	void Event_Load_Bundle_FromInput(){
		// Each Event_Load handler first snaps any tracked list back to its origin and stops edge
		// scrolling.
		if (isScrolling != null) {
			isScrolling.transform.localPosition = Vector3.zero;
		}
		isScrolling = null;
		var txt = gameObject.GetComponentInChildren<UIPopupList> ().value;
		Debug.Log ("Event_Load_Bundle_FromInput. {0}", txt);
		// Stores the map id that Load_Quest_FromInput reads on its next press to list that id's
		// files.
		LocationEntityBase<BattleViewerSelect> .getInstance ().SetID (txt);
		input_mapid = txt;
	}
	
	void Event_Load_Quest_FromInput(){
		if (isScrolling != null) {
			isScrolling.transform.localPosition = Vector3.zero;
		}
		isScrolling = null;
		var txt = gameObject.GetComponentInChildren<UIPopupList> ().value;
		Debug.Log ("Event_Load_Quest_FromInput. {0}", txt);
		// Stores the chosen file name; Event_Select_NextScene reads it back through GetName.
		LocationEntityBase<BattleViewerSelect> .getInstance ().SetName (txt);
		input_othersid = txt;
	}

	void Event_Select_Flag(){
		// Clears the stored id in both directions, so an id picked under one prefix is not reused
		// under the other.
		if (LocationEntityBase<BattleViewerSelect> .getInstance ().GetDummyCheck ()) {
			LocationEntityBase<BattleViewerSelect> .getInstance ().OffDummyCheck ();
			LocationEntityBase<BattleViewerSelect> .getInstance ().ResetId ();
			gameObject.GetComponentInChildren<UILabel> ().text = "Dummy_false";
		} else {
			LocationEntityBase<BattleViewerSelect> .getInstance ().OnDummyCheck ();
			LocationEntityBase<BattleViewerSelect> .getInstance ().ResetId ();
			gameObject.GetComponentInChildren<UILabel> ().text = "Dummy_true";
		}
	}

	void Event_Reset_Scroll(){
		// Update polls GetScrollFlag and, when it is true, resets the tracked list.
		LocationEntityBase<BattleViewerSelect> .getInstance ().SetScorllFlag ();
	}

	void Event_Select_PrevScene() {
		// Screens switch by assigning BackGroundFrame.next_state; this one goes back to the boot
		// state.
		BackGroundFrame.next_state = new LLState_BootFrame(true);
	}

	void Event_Select_NextScene(){
		var prefabName = LocationEntityBase<BattleViewerSelect> .getInstance ().GetName ();
		// With no quest file chosen, shows an error dialog and stays on this screen.
		if (prefabName == null) {
			DialogController.setActive (Messages.get (LocationEntityBase<BattleViewerSelect>.getInstance ().transform, 
			                                          "APEvent_BattleViewerSelect.Event_Select_NextScene.Error").Split(','), 
			                            () => DialogController.setActive (false));
			return;
		}
		string tmp;

		if(!LocationEntityBase<BattleViewerSelect> .getInstance ().GetDummyCheck()){
			tmp = prefabName.Replace("UriOfPrefab_Quest_", string.Empty);
		}else{
			tmp = prefabName.Replace("UriOfPrefab_Dummy_", string.Empty);
		}

		var datamanager = new char[] { ',', '.', '/', '*', '_', '-', ' ', '、', '。' };
		// Splitting on separators including '_' and '.' turns "012_3_4.xml" into "012", "3", "4",
		// "xml", giving map 12, part 3, quest 4. Fewer than three tokens makes the indexing throw;
		// a token that fails to parse gives 0.
		var tokens = tmp.Split (datamanager);
		var arr = tokens;
		int mapid, partid , questid, level;

		int.TryParse(arr[0].Trim(), out mapid);
		int.TryParse(arr[1].Trim(), out partid);
		int.TryParse(arr[2].Trim(), out questid);
		level = 1;
		
		Debug.Log ("goto {0}, {1}, {2} level:{3}", mapid, partid, questid, level);
		// Slot IDs go into the deck settings before the dialog, so freeDeck in the confirm
		// callback holds them.
		CharacterSetting ();
		DialogController.setActive (Messages.get (LocationEntityBase<BattleViewerSelect>.getInstance().transform, 
		                                                    "APEvent_BattleViewerSelect.Event_Select_NextScene", 
		                                                    mapid.ToString(), partid.ToString(), questid.ToString()).Split(','), 
		                                     delegate() {
													// Confirm closes the dialog and builds the request
													// in its close callback; negative numbers become 1
													// and isBattleViewer is set. Cancel only hides the
													// dialog.
													DialogController.setActive (false, () => {
													var req = new QuestCheckTelegram ();
													req.mapid = mapid < 0 ? 1 : mapid;
													req.partid = partid < 0 ? 1 : partid;
													req.questid = questid < 0 ? 1 : questid;
													req.quest_level = level < 0 ? 1 : level;
													req.freeDeck = DevelopPlayerSettings.instance.battleViewerSetting.entries;
													req.isBattleViewer = true;
													BackGroundFrame.next_state = new LLState_Quest (req);
													});
													}
					, () => DialogController.setActive (false));
		

	}

	void Event_Load_Character_Input(){
		if (isScrolling != null) {
			isScrolling.transform.localPosition = Vector3.zero;
		}
		isScrolling = null;
		var txt = gameObject.GetComponentInChildren<UIPopupList> ().value;
		var tmp = gameObject.transform.parent.gameObject.transform.parent.name;

		Debug.Log ("Event_Load_Character_Input {0}, {1}", txt, tmp);

		tmp = tmp.Replace ("Character0", string.Empty);
		// Stores the chosen prefix label for this slot; Load_Character_List reads it from
		// select_no.
		LocationEntityBase<BattleViewerSelect> .getInstance ().SetSelectNo (int.Parse(tmp), txt);
	}
	void Event_Load_Character_List(){
		if (isScrolling != null) {
			isScrolling.transform.localPosition = Vector3.zero;
		}
		isScrolling = null;
		var txt = gameObject.GetComponentInChildren<UIPopupList> ().value;
		var tmp = gameObject.transform.parent.gameObject.transform.parent.name;
		
		Debug.Log ("Event_Load_Character_Input {0}, {1}", txt, tmp);
		int location = int.Parse (tmp.Replace("Character0",string.Empty));


		// Entries are cut by position: the first nine characters are the ID, and text from index
		// 12 on is the name; a shorter entry throws.
		var chara_id1 = txt.Substring (0, 9);
		var chara_id2 = txt.Substring (12);

		// The ID goes both to the written-ID store read by CharacterSetting and to the display
		// store, and the local arrays are set without waiting for Update.
		LocationEntityBase<BattleViewerSelect> .getInstance ().SetWriteID (location, chara_id1);
		LocationEntityBase<BattleViewerSelect> .getInstance ().SetID (location, chara_id1);
		input_charaid [location - 1] = chara_id1;
		LocationEntityBase<BattleViewerSelect> .getInstance ().SetName (location, chara_id2);
		input_charaname [location - 1] = chara_id2;
	}

	void CharacterSetting (){
		for (int i = 0; i < 6; i ++) {
			// Slots with no written ID leave their entries value as it was; a written ID must
			// parse as an int, and entries needs six elements.
			if (LocationEntityBase<BattleViewerSelect>.getInstance().GetWriteID(i) != null) {
				DevelopPlayerSettings.instance.battleViewerSetting.entries[i] = int.Parse(LocationEntityBase<BattleViewerSelect>.getInstance().GetWriteID(i));
			} else {
			}
		}
	}
}
