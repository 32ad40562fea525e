using System;
using UnityEngine;

/// <summary>
/// Base of the prefab event handlers (APEvent_*), to which the loaders wire the prefabs' buttons.
/// </summary>
public class AttachPrefabEvent_Base : MonoBehaviour
{
	public static readonly string methodname_OpenURL = "Event_OpenURL";

	/// <summary>
	/// Whether the handler takes events now.
	/// </summary>
	protected virtual bool IsActive()
	{
		return true;
	}

	protected static void changeState(Type t)
	{
		APEvent_Lobby_ChildBase.changeState(t);
	}

	/// <summary>
	/// Calls the server through a loader T on this object; onSucceed runs when it answered
	/// without error. The loader is removed afterwards.
	/// </summary>
	protected void callAPI<T>(Action onSucceed) where T : ILoadStreamUser
	{
		var api = gameObject.AddComponent<T>();
		QueboxCollection.createQueboxAndAddQue("callAPI." + api.GetHashCode(), () => api == null || api.isLoaded(), () => {
			if (api != null && api.error == null && onSucceed != null) {
				onSucceed();
			}
			if (api != null) {
				Destroy(api);
			}
		});
	}

	/// <summary>
	/// Opens the address that the loader kept on the object's Holder.
	/// </summary>
	protected void Event_OpenURL()
	{
		var holder = GetComponent<Holder>();
		object url;
		if (holder != null && holder.entries != null && holder.entries.TryGetValue(Holder.Keys.OpenURL, out url) && url != null) {
			Application.OpenURL(url.ToString());
		}
	}
}
