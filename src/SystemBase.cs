using UnityEngine;

/// <summary>
/// Component reached through the static Instance: the live component of type T in the scene.
/// </summary>
public class SystemBase<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = Object.FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
