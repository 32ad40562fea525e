/*
 * Shows a target part only when its resource number equals the type of the battle start message
 * stored for the current map, part, quest and step; when no message is stored, the part is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleStartMessageTargetController : BattleStartMessageController<BattleStartMessageTargetController> {
	public enum resource {
		none,
		target_1,
		target_2,
		target_3
	}

	Dictionary<string, VALVORIASendMessageTelegram>	resources		= new Dictionary<string, VALVORIASendMessageTelegram>();

	public static	QuestCheckTelegram	telegram;

	// Use this for initialization
	void Start () {

	}

	void Attach(VALVORIASendMessageTelegram args){
		resources.Add (args.Parameter, args);
		
		// Enum.Parse throws when the parameter is not a resource name.
		resource r = (resource)System.Enum.Parse(typeof(resource),args.Parameter);
		string stepdata = StepLoaderController.instance.dataclass.current.ToString ();
		QuestInfo questinfo = Quest.getInstance ().questInfo;
		string indexKey = string.Format(LoadJsons_BattleStartMessage.indexformat, questinfo.mapId, questinfo.partId, questinfo.questId, stepdata);

		if (ILoadJsonUserDefault<BattleStartMessage>.GetInstance().GetAll().ContainsKey(indexKey)){
			BattleStartMessage message = ILoadJsonUserDefault<BattleStartMessage>.GetInstance().Get(indexKey);
			// e.g. message type 2 shows target_2 and hides target_1 and target_3.
			args.gameObject.SetActive(message.type == (int)r);
		}
		else{
			args.gameObject.SetActive(false);
		}
	}
}
