/*
 * Event sequence location. It turns a quest telegram into a numeric event id, names its scene from
 * eventid, and prepares the VSequence state before the base pre-action runs. Ids at or above
 * event_eventid_zone use the nine-digit name format, and smaller ids use the seven-digit one.
 */
using UnityEngine;
using System.Collections.Generic;

public class VSequence : LocationDefault<VSequence> {

	public readonly static int event_eventid_zone = 1000000000;
	//ex: 010010100（event)->fix010010300
	public readonly static string name_format = "{0}_{1:d7}";
	public readonly static string event_name_format = "{0}_{1:d9}";

	public int eventid;
	public Dictionary<string,GameObject> characters = new Dictionary<string, GameObject>();

	/// <summary>
	/// Joins zero-padded numbers as text. When type is above 0, the order is type, map (2 digits),
	/// part (3) and quest (3). Otherwise it is map (2), part (2) and quest (3). onclear adds 100 to
	/// the quest id. Example: type 0, map 1, part 2, quest 5 gives "0102005", which is 102005, and
	/// with onclear it gives 102105. Type 3 with the same ids gives 301002005.
	/// </summary>
	public static int parseEventIdFromQuest( QuestCheckTelegram param ) {
		string aint = null;
		if(param.type > 0){
			aint = string.Format ("{0:0}{1:00}{2:000}{3:000}",param.type, param.mapid, param.partid, param.onclear ? param.questid + 100 : param.questid);
		}else{
			aint = string.Format ("{0:00}{1:00}{2:000}",param.mapid, param.partid, param.onclear ? param.questid + 100 : param.questid);//1101102(92)
		}
		// Parsed as long first, so an id beyond int range logs a warning and returns 0 instead of
		// failing int.Parse.
		if (long.Parse (aint) > int.MaxValue) {
			Debug.LogWarning ("event id  of maxValue over!  {0}",aint);
			return 0;
		}

		Debug.Log ("VSequence.parseEventIdFromQuest : {0}",int.Parse (aint));
		return int.Parse (aint);
	}
	/// <summary>
	/// Looks at the last three digits, which hold the quest part of the id. A quest id over 100, or
	/// any positive quest id with onclear's +100, gives true. Ids shorter than three digits give
	/// false.
	/// </summary>
	public bool isEyechatchEvent{ get { 
				var str = eventid.ToString ();
				if (str.Length >= 3) {
						var aints = str.Substring (str.Length - 3);
						return(int.Parse (aints) > 100);
				}
		return false;
	}}

	/// <summary>
	/// Uses the current state if it is exactly LLState_VSequence, otherwise the background frame's
	/// additional VSequence state. Its preAction runs before the base step. This is skipped when
	/// there is no background frame.
	/// </summary>
	public override void AutoComponentPreAction ()
	{
		if (LocationEntityBase<BackGroundFrame>.getInstance () != null) {
			LLState_VSequence state;
			if (LocationEntityBase<BackGroundFrame>.getInstance ().state.GetType () == typeof(LLState_VSequence)) {
				state = LocationEntityBase<BackGroundFrame>.getInstance ().state as LLState_VSequence;
			} else {
				state = LocationEntityBase<BackGroundFrame>.getInstance ().getAdditionStateInstance<LLState_VSequence>();
			}
			if (state != null)
				state.preAction ();
		}
		base.AutoComponentPreAction();
	}


	/// <summary>
	/// Example: eventid 102005 gives base_0102005. d7 and d9 are minimum widths, so longer ids
	/// print in full.
	/// </summary>
	public override string AutoComponentName ()
	{
		Debug.Log ("AutoComponentName ...{0}", string.Format (name_format, base.AutoComponentName (), eventid));
		if (eventid >= event_eventid_zone)
			return string.Format (event_name_format, base.AutoComponentName (), eventid);
		return string.Format (name_format, base.AutoComponentName (), eventid);
	}

	public override void setMessageTable()
	{
	}
}
