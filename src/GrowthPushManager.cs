/*
 * Initializes GrowthPush from the inspector fields when the object awakes, then sends a "Launch"
 * event, sets device tags and clears the app badge. Initialize is called before the other calls.
 */
using UnityEngine;

public class GrowthPushManager : MonoBehaviour {

	public int applicationId = 0;
	public string secret = "YOUR_GROWTHPUSH_SECRET";
	public bool debug = true;
	public GrowthPush.Environment environment = GrowthPush.Environment.Development;

	// Android
	public string senderId = "YOUR_SENDER_ID";


void Awake () {
		GrowthPush.Initialize(this.applicationId, this.secret, this.environment, this.debug, this.senderId);
		
		// 独自イベントを送りたい場合
		GrowthPush.TrackEvent("Launch");
		
		// Webコンソールからプッシュをアプリ宛に送るときによしなに条件分岐させたり
		GrowthPush.SetDeviceTags();

		// アプリのBadgeをクリアしたい場合
		GrowthPush.ClearBadge();

	}

}
