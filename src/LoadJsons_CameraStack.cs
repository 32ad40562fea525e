/*
 * Parses camera switching JSON through the shared LoadJsons helper in three shapes: a single
 * status camera, a list of cameras, or a list of camera motion settings. The caller must pick the
 * method that matches the shape of its JSON.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_CameraStack : LoadJsons<BattleCameraSwitchSetting.satatusCamera> {

	public static BattleCameraSwitchSetting.satatusCamera fromJson(string json) {
		return LoadJsons.fromJson<BattleCameraSwitchSetting.satatusCamera> (json);
	}
	public static List<BattleCameraSwitchSetting.Cameras> fromJsonList(string json) {
		return LoadJsons.fromJson< List<BattleCameraSwitchSetting.Cameras>> (json);
	}
	public static List<BattleCameraSwitchSetting.CameraMotionSetting> fromJsonMotion(string json) {
		return LoadJsons.fromJson< List<BattleCameraSwitchSetting.CameraMotionSetting>> (json);
	}
}
