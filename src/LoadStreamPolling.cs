/*
 * Schedules a delayed restart of a load user. Create queues an action on a shared queue with a
 * delay, and the action destroys the user component and adds a new one of the same type to its
 * game object.
 */
using UnityEngine;

using ResponseDataType;
//http://en.wikipedia.org/wiki/Polling_(computer_science)

public class LoadStreamPolling {

	static System.Action getAction<T>(T user) where T : ILoadStreamUser{
		return () => {
			if(user != null){
				// The game object is taken before the destroy so that the new component goes on
				// the same object.
				GameObject g = user.gameObject;
				UnityEngine.Object.DestroyImmediate(user);
				if(g != null){
					g.AddComponent<T>();
					Debug.LogWarning("success  Polling.gameObject \n... at {0}", user);
				}else{
					Debug.LogWarning("Missing Polling.gameObject \n... at {0}", user);
				}
			}else{
				Debug.LogWarning("Missing Polling.user \n... at {0}", typeof(T));
			}
		};
	}

	public static void Create<T>(T user, float interval = 0f) where T : ILoadStreamUser
	{
		Debug.Log("polling next access... {0}, {1} seconds\nuri :: {2}", typeof(T), interval, LoadUri.getUriName(user.transform));
		QueboxCollection.Que.Add(new QueEntity_Default(getAction(user)), interval, true);
	}
}
