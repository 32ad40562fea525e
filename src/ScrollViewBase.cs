using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolled list screen: its list holds row templates (kept by name and hidden); once the data
/// is ready, rows are made from them and laid out.
/// </summary>
public abstract class ScrollViewBase : MonoBehaviour
{
	protected GameObject listOrigin;
	protected List<GameObject> items = new List<GameObject>();
	protected Dictionary<string, GameObject> objectDic = new Dictionary<string, GameObject>();
	protected bool gridRepositionFinish;

	protected virtual bool IsReady { get { return listOrigin != null; } }

	protected abstract void settingList();
	protected abstract void resettingList();
	protected abstract void initLayout(Transform root);
	protected abstract void createListItem();
	protected abstract void getListStart();
	protected abstract Transform initListView(Transform listView);
	protected abstract void uiReposition();

	protected virtual void Start()
	{
		initLayout(transform);
		var view = GetComponentInChildren<UIScrollView>(true);
		var origin = initListView(view != null ? view.transform : transform);
		if (origin != null) {
			listOrigin = origin.gameObject;
			for (int i = 0; i < origin.childCount; i++) {
				var template = origin.GetChild(i).gameObject;
				objectDic[template.name] = template;
			}
			foreach (var template in objectDic.Values) {
				template.SetActive(false);
			}
		}
		getListStart();
		StartCoroutine(build());
	}

	IEnumerator build()
	{
		while (!IsReady) {
			yield return null;
		}
		createListItem();
		uiReposition();
		settingList();
	}

	/// <summary>
	/// Clears the rows and builds the list again from a new request.
	/// </summary>
	public void ResetList()
	{
		foreach (var item in items) {
			Destroy(item);
		}
		items.Clear();
		resettingList();
		getListStart();
		StartCoroutine(build());
	}

	protected T createChildObject<T>(GameObject prefab, string name) where T : Component
	{
		var go = Instantiate(prefab) as GameObject;
		go.name = name;
		UIControllBase.SetParent(go, listOrigin);
		go.SetActive(true);
		items.Add(go);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	protected static T findChildComponent<T>(Transform root, string path) where T : Component
	{
		var t = root.Find(path);
		return t == null ? null : t.GetComponent<T>();
	}

	protected void refreshUIPanelStatic()
	{
		LPDNGUI.refreshUIPanelStatic(gameObject, uiReposition);
	}

	protected void OnRepositionGrid()
	{
		gridRepositionFinish = true;
	}

	protected void showDialog(string[] texts, DialogController.Customize button)
	{
		DialogController.setActive(texts, new Dictionary<DialogController.selector, DialogController.Customize>() {
			{ DialogController.selector.center, button },
		});
	}

	/// <summary>
	/// Whether the server time is within the period; an open end is no limit.
	/// </summary>
	protected static bool checkDateTime(MyDateTime start, MyDateTime end)
	{
		var now = MyDateTime.GetJstTime(ParameterUserProfile.NowDateTime, ParameterUserProfile.NowDateTimeZone);
		return (start == null || jst(start) <= now) && (end == null || now <= jst(end));
	}

	static System.DateTime jst(MyDateTime d)
	{
		return d.timezone == null ? d.datetime : d.GetJstTime();
	}
}
