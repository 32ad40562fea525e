using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The present box screen's presents: at each visit (the state's requestList) the server's list, a
/// row (PresentListItem, a copy of the child "item") for each; a row's receive button hands its
/// present here, and "btn_receive" the selected ones, to be received through the server.
/// </summary>
public class PresentBox : MonoBehaviour
{
	public List<PresentBoxData> presents = new List<PresentBoxData>();

	GameObject itemOrigin;
	List<PresentListItem> items = new List<PresentListItem>();
	LoadJsons_GetPresentList ljGetPresentList;

	void Awake()
	{
		itemOrigin = transform.Find("item").gameObject;
		NGUITools.SetActive(itemOrigin, false);
		LPDNGUI.AddEventTrigger(transform.Find("btn_receive").gameObject, this, "OnReceiptSelected");
	}

	void Update()
	{
		LLState_Lobby_PresentBox state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_PresentBox>();
		if (state != null && state.requestList) {
			state.requestList = false;
			RequestList();
		}
	}

	void RequestList()
	{
		if (ljGetPresentList != null) {
			Destroy(ljGetPresentList);
		}
		ljGetPresentList = gameObject.AddComponent<LoadJsons_GetPresentList>();
		ljGetPresentList.onFinish = SetList;
	}

	void SetList(List<PresentBoxData> list)
	{
		presents = list;
		items.ForEach(c => Destroy(c.gameObject));
		items.Clear();
		PresentListItem.ReleaseSelectPrezentBox();
		foreach (var data in presents) {
			GameObject obj = Instantiate(itemOrigin) as GameObject;
			obj.name = string.Format("present_{0}", data.index);
			UIControllBase.SetParent(obj, gameObject);
			NGUITools.SetActive(obj, true);
			PresentListItem item = obj.AddComponent<PresentListItem>();
			item.SetPresetnBoxData(data);
			items.Add(item);
		}
		Debug.Log("PresentBox {0} presents", presents.Count);
	}

	public void ReceiptPresent(PresentBoxData data)
	{
		if (data == null || !presents.Remove(data)) return;
		Receive(new List<PresentBoxData>(){ data });
	}

	void OnReceiptSelected()
	{
		var selected = PresentListItem.GetSelectPrezentBox().Values.Where(c => presents.Remove(c)).ToList();
		PresentListItem.ReleaseSelectPrezentBox();
		if (selected.Count > 0) {
			Receive(selected);
		}
	}

	/// <summary>
	/// The box is read again after the answer, a refusal's too: it shows what the server holds.
	/// </summary>
	void Receive(List<PresentBoxData> list)
	{
		var ljReceivePresent = gameObject.AddComponent<LoadJsons_ReceivePresent>();
		ljReceivePresent.present_ids = string.Join(",", list.Select(c => c.index).ToArray());
		ljReceivePresent.onFinish = (c) => RequestList();
	}
}
