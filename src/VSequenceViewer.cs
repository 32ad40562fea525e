/*
 * Viewer location that stores a selected sequence, its id and its name through plain getters and
 * setters. It adds a UIInputCustomize component during setup.
 */
using UnityEngine;

public class VSequenceViewer : LocationDefault<VSequenceViewer> {
	public string sequence_select;
	public string sequencename;
	public string sequenceid;

	public void SetSelect(string id){
		sequence_select = id;
	}
	public string GetSelect(){
		return sequence_select;
	}
	public void SetID(string id){
		sequenceid = id;
	}
	public string GetID(){
		return sequenceid;
	}
	public void SetName(string name){
		sequencename = name;
	}
	public string GetName(){
		return sequencename;
	}

	/// <summary>
	/// The input component is added before the base post action runs.
	/// </summary>
	public override void AutoComponentPostAction()
	{
		gameObject.AddComponent<UIInputCustomize>();
		base.AutoComponentPostAction();
	}
}

/// <summary>
/// Holds text and touch keyboard fields only, with no behavior of its own.
/// </summary>
public class UIInputCustomize : MonoBehaviour{
	public string text = "input string...";
	public TouchScreenKeyboard keyboard;
	public TouchScreenKeyboardType type;
	
}
