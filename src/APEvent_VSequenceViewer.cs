/*
 * Drives the sequence viewer screen, choosing behaviour by the GameObject's name. It lists the XML
 * sequence files under StreamingAssets/AdvSequence, first by two-digit group and then by file. The
 * chosen group and ID are stored in the VSequenceViewer instance. A chosen sequence is started as
 * an LLState_VSequence on BackGroundFrame's additive state, after any previous one is removed.
 * Update copies the selection into labels and auto-scrolls an open list. The static prevScene and
 * sequence fields are shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

class APEvent_VSequenceViewer : AttachPrefabEvent_Base
{
	public string input_sequenceid;
	public string input_sequencename;

	[SerializeField]
	GameObject isScrolling;

	public static ILocationLoaderOnState prevScene { get; set; }
	/// <summary>
	/// The currently added sequence state, kept so the next load can remove it first.
	/// </summary>
	public static ILocationLoaderOnState sequence { get; set; }

	// Use this for initialization
	void Start()
	{
		prevScene = new LLState_BootFrame(true);
	}
	
	void OnPress (bool idDown)
	{
		// Sequence ID 取得
		string sequence_path = Application.streamingAssetsPath + "/AdvSequence";
		
		// ディレクトリ情報を取得し
		DirectoryInfo di = new DirectoryInfo(sequence_path);

		// Builds the group list. The first entry is the text Sequence_id, followed by each group
		// that has files. For example, index 7 pads to 07 and is added only if some
		// Adv_VSequence_07*.xml exists.
		if(this.gameObject.name == "Load_Sequence_Select")
		{
			// 群列を繰り返して
			List<string> list = new List<string>();
			list.Add("Sequence_id");
			for(int index = 0; index <= 99; index++)
			{
				string sequence_id = index.ToString();
				sequence_id = sequence_id.PadLeft(2, '0');									// ０つめする。
				FileInfo[] sequence_lists = di.GetFiles("Adv_VSequence_"+ sequence_id + "*.xml");
				if(sequence_lists.Count() > 0)
				{
					list.Add(sequence_id);
				}
			}
			// 項目を決定
			this.GetComponentInChildren< UIPopupList >().items = list.ToList();
		}

		if(this.gameObject.name == "Load_Sequence_Id")
		{
			string sequence_select = LocationEntityBase< VSequenceViewer >.getInstance().GetSelect();
			if(sequence_select != null)
			{
				// ファイル名を取得
				IEnumerable<string> sequence_sheet = from sequence_list in di.GetFiles("Adv_VSequence_" + sequence_select + "*.xml")
					select sequence_list.Name;
				// Ordered by the text form of each name's length.
				var sequence_lists = from n in sequence_sheet orderby n.Length.ToString() select n;
				// 項目を決定
				this.GetComponentInChildren< UIPopupList >().items = sequence_lists.ToList();
			}
			// Setting this turns on edge scrolling in Update until one of the Event_Load_Sequence
			// handlers clears it.
			isScrolling = this.gameObject.transform.parent.gameObject;
		}
	}

	void OnClick ()
	{
		if(this.gameObject.name == "Load_Sequence_Id")
		{
			string input_sequenceid_click = LocationEntityBase< VSequenceViewer >.getInstance().GetSelect();
			if(input_sequenceid_click == null)
			{
				var TextMessage = Messages.@get (LocationEntityBase< VSequenceViewer >.getInstance().transform, "APEvent_VSequenceSelect.OnClick", null).Split (',');
				DialogController.setActive (TextMessage, ()=>{DialogController.setActive (false, null);});
			}
		}
	}

	void Update()
	{

		if(LocationEntityBase< VSequenceViewer >.getInstance().GetSelect() != null){
			input_sequenceid = LocationEntityBase< VSequenceViewer >.getInstance().GetSelect();
		}
		if(LocationEntityBase< VSequenceViewer >.getInstance().GetID() != null){
			input_sequencename = LocationEntityBase< VSequenceViewer >.getInstance().GetID();
		}

		if(isScrolling)
		{
			Vector3 mouse = Input.mousePosition;
			float up = 0f;
			// The mouse in the top fifth of the screen moves the list by -10 per frame, and the
			// bottom fifth moves it by +10.
			if (mouse.y > Screen.height * 0.8f)
			{up = -10f;}
			else if (mouse.y < Screen.height * 0.2f)
			{up = 10f;}
			
			Func<bool> f = delegate() {
				return isScrolling.transform.localPosition.y >= 0f;
			};
			if(f())
			{
				isScrolling.transform.localPosition += new Vector3(0, up, 0);
				// Scrolling runs only while y >= 0. If a step takes y below 0, the whole position
				// is reset to zero. For example, y = 5 with a step of -10 gives -5, which snaps to
				// zero.
				if(!f()) {
					isScrolling.transform.localPosition = Vector3.zero;
				}
			}
		}

		// Objects named id and Sequenceid act as display labels for the stored selection.
		if(input_sequenceid != null && this.gameObject.name == "id")
		{
			this.gameObject.GetComponent< UILabel >().text = input_sequenceid;
		}
		if(input_sequencename != null && this.gameObject.name == "Sequenceid")
		{
			this.gameObject.GetComponent< UILabel >().text = input_sequencename;
		}
	}

	///-----------------------------------------
	/// サーフォンイベント
	///-----------------------------------------

	void Event_Select_PrevScene()
	{
		BackGroundFrame.next_state = prevScene;
	}

	void Event_Select_RemoveSequence()
	{
		if(sequence != null) {
			Debug.Log("Remove sequence {0}", sequence);
			LocationEntityBase<BackGroundFrame>.RemoveLocation(sequence);
			sequence = null;
		}
	}
	
	void Event_Load_FromInput()
	{
		Event_Select_RemoveSequence();

		UIInput input = this.gameObject.GetComponentInChildren< UIInput >();

		// Int32.Parse throws if the field is not a whole number.
		sequence = new LLState_VSequence(Int32.Parse(input.value));
		// When a file ID is already chosen, the user must confirm before the sequence is added.
		// Only the first dialog callback adds it, and the second just closes the dialog.
		if(LocationEntityBase< VSequenceViewer >.getInstance().GetID()!=null){
			var TextMessage = Messages.@get (LocationEntityBase< VSequenceViewer >.getInstance().transform, this.GetType ().Name + ".Event_Load_FromInput", null).Split (',');
			DialogController.setActive(TextMessage, ()=>{DialogController.setActive(false, () => {
					BackGroundFrame.additive_state = sequence;
				});}, ()=>{DialogController.setActive(false, null);});
		}
		else{
			sequence = new LLState_VSequence(Int32.Parse(input.value));
			BackGroundFrame.additive_state = sequence;
		}
	}

	void Event_Select_EnterSequence()
	{
		Event_Select_RemoveSequence();

		string sequenceid_Onclick = LocationEntityBase< VSequenceViewer >.getInstance().GetID ();
		if(sequenceid_Onclick != null){
			// The ID comes from Event_Load_Sequence_Id. For example, 0312 parses to 312.
			sequence = new LLState_VSequence(Int32.Parse(sequenceid_Onclick));
			BackGroundFrame.additive_state = sequence;
		}
		else{
			var TextMessage = Messages.@get (LocationEntityBase< VSequenceViewer >.getInstance().transform, "APEvent_VSequenceSelect.Event_Select_EnterSequence", null).Split (',');
			DialogController.setActive (TextMessage, ()=>{DialogController.setActive (false, null);});
		}
	}

	void Event_Load_Sequence_Select()
	{
		// Both selection handlers put the list back at zero and stop its scrolling.
		if(this.isScrolling != null) {
			this.isScrolling.transform.localPosition = Vector3.zero;
		}
		this.isScrolling = null;

		string popup = this.gameObject.GetComponentInChildren< UIPopupList >().value;
		Debug.Log("Eevnt_Load_Sequence_Select. {0}", popup);
		LocationEntityBase< VSequenceViewer >.getInstance().SetSelect (popup);
		this.input_sequenceid = popup;
	}

	void Event_Load_Sequence_Id()
	{
		if(this.isScrolling != null) {
			this.isScrolling.transform.localPosition = Vector3.zero;
		}
		this.isScrolling = null;
		string popup = this.gameObject.GetComponentInChildren< UIPopupList >().value;
		Debug.Log("Eevnt_Load_Sequence_id. {0}", popup);
		LocationEntityBase< VSequenceViewer >.getInstance().SetName (popup);
		// Strips the prefix and extension. For example, Adv_VSequence_0312.xml becomes 0312.
		string sequenceid = popup.Replace("Adv_VSequence_","");
		sequenceid = sequenceid.Replace(".xml","");
		LocationEntityBase< VSequenceViewer >.getInstance().SetID (sequenceid);
		this.input_sequencename = sequenceid;
	}
}
