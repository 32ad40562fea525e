/*
 * Fills in the challenge banner shown at battle start. Each attached part names a resource. Attach
 * either writes the matching bronze, silver or gold label or reward text from the static telegram,
 * or shows a clear marker only when that medal's count is above zero. The telegram must be set
 * before Attach runs, because every handled case reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleStartMessageChallengeController : BattleStartMessageController<BattleStartMessageChallengeController> {

	public enum resource {
		none,
		bg_bronze,
		bg_silver,
		bg_gold,
		reward_bronze,
		reward_silver,
		reward_gold,
		clear_bronze,
		clear_silver,
		clear_gold,
		trophy_bg_1,
		trophy_bg_2,
		trophy_bg_3,
		trophy_1_clear,
		trophy_2_clear,
		trophy_3_clear,
	}

	/// <summary>
	/// Keyed by parameter, so a second part with the same parameter makes Add throw.
	/// </summary>
	Dictionary<string, VALVORIASendMessageTelegram>	resources		= new Dictionary<string, VALVORIASendMessageTelegram>();

	public static	QuestCheckTelegram	telegram;

	// Use this for initialization
	void Start () {

	}

	void Attach(VALVORIASendMessageTelegram args){
		resources.Add (args.Parameter, args);

		// Enum.Parse throws for a parameter that is not a resource name; none and the trophy
		// values parse but fall through the switch with no effect.
		resource r = (resource)System.Enum.Parse(typeof(resource),args.Parameter);
		UILabel label;
		switch (r) {
		
		case resource.bg_bronze:
			label = args.gameObject.GetComponentInChildren<UILabel>();
			if(label)
				label.text = telegram.challenge.label_bronze;
			break;
		case resource.bg_silver:
			label = args.gameObject.GetComponentInChildren<UILabel>();
			if(label)
				label.text = telegram.challenge.label_silver;
			break;
		case resource.bg_gold:
			label = args.gameObject.GetComponentInChildren<UILabel>();
			if(label)
				label.text = telegram.challenge.label_gold;
			break;

		case resource.reward_bronze:
			label = args.gameObject.GetComponentInChildren<UILabel>();
			if(label)
				label.text = telegram.challenge.label_bronze_reward;
			break;
		case resource.reward_silver:
			label = args.gameObject.GetComponentInChildren<UILabel>();
			if(label)
				label.text = telegram.challenge.label_silver_reward;
			break;
		case resource.reward_gold:
				label = args.gameObject.GetComponentInChildren<UILabel>();
			if(label)
				label.text = telegram.challenge.label_gold_reward;
			break;
		case resource.clear_bronze:
			Debug.Log("telegram.challenge.bronze: {0}", telegram.challenge.bronze);
			// e.g. a bronze count of 0 hides the marker and a count of 1 shows it.
			args.gameObject.SetActive(telegram.challenge.bronze > 0);
			break;
		case resource.clear_silver:
			Debug.Log("telegram.challenge.silver: {0}", telegram.challenge.silver);
			args.gameObject.SetActive(telegram.challenge.silver > 0);
			break;
		case resource.clear_gold:
			Debug.Log("telegram.challenge.gold: {0}", telegram.challenge.gold);
			args.gameObject.SetActive(telegram.challenge.gold > 0);
			break;
		}
	}
}
