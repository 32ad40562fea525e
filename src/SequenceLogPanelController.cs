using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The message log of an event sequence: the lines said so far, shown in its label when opened.
/// </summary>
public class SequenceLogPanelController : MonoBehaviour
{
	static SequenceLogPanelController instance;
	public UILabel logmessage;
	public List<SequenceMessageBox> messagecollection = new List<SequenceMessageBox>();

	public static SequenceLogPanelController getInstance()
	{
		if (instance == null) {
			var go = new GameObject("SequenceLogPanelController");
			var parent = LocationEntityBase<VSequence>.getInstance();
			if (parent != null) {
				UIControllBase.SetParent(go, parent.gameObject);
			}
			instance = go.AddComponent<SequenceLogPanelController>();
			go.SetActive(false);
		}
		return instance;
	}

	public static void setActive(bool bl, Action callback)
	{
		var panel = getInstance();
		panel.gameObject.SetActive(bl);
		if (bl && panel.logmessage != null) {
			panel.logmessage.text = string.Join("\n", panel.messagecollection.Select(c => c.user + " : " + c.message).ToArray());
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// The log window of the scene's layout holds the panel.
	/// </summary>
	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}
}
