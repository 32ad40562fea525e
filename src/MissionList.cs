using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mission list screen's missions: at each visit (the state's requestList) the user's mission
/// states from the server, and a row (a copy of the child "item") for each mission of
/// LoadJsons_MissionDetail: its title, text, and "clear" shown when it is achieved.
/// </summary>
public class MissionList : MonoBehaviour
{
	GameObject itemOrigin;
	List<GameObject> items = new List<GameObject>();
	LoadJsons_GetMissionList ljGetMissionList;

	void Awake()
	{
		itemOrigin = transform.Find("item").gameObject;
		NGUITools.SetActive(itemOrigin, false);
	}

	void Update()
	{
		LLState_Lobby_MissionList state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MissionList>();
		if (state != null && state.requestList) {
			state.requestList = false;
			if (ljGetMissionList != null) {
				Destroy(ljGetMissionList);
			}
			ljGetMissionList = gameObject.AddComponent<LoadJsons_GetMissionList>();
			ljGetMissionList.onFinish = SetList;
		}
	}

	void SetList(Dictionary<string, MissionStatus> states)
	{
		items.ForEach(c => Destroy(c));
		items.Clear();
		foreach (var mission in ILoadJsonUserDefault<MissionDetail>.GetInstance().GetAll()) {
			MissionStatus status;
			GameObject obj = Instantiate(itemOrigin) as GameObject;
			obj.name = string.Format("mission_{0}", mission.Key);
			UIControllBase.SetParent(obj, gameObject);
			NGUITools.SetActive(obj, true);
			obj.transform.Find("title").GetComponent<UILabel>().text = mission.Value.title;
			obj.transform.Find("text").GetComponent<UILabel>().text = mission.Value.text;
			obj.transform.Find("clear").gameObject.SetActive(states.TryGetValue(mission.Key, out status) && status.state == 1);
			items.Add(obj);
		}
		Debug.Log("MissionList {0} missions", items.Count);
	}
}
