using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Decorates one prefab made by LoadPrefabs from its UriElement: Ready takes the parent and the
/// element, Execute the new object; the component helpers act on the new object.
/// </summary>
public abstract class ILoadPrefabsDecorator
{
	public Transform parent_transform;
	public UriElement element;
	public GameObject newpref;
	public LoadPrefabs loadprefab;
	public List<Component> Components = new List<Component>();

	public Transform mTransform { get { return newpref ? newpref.transform : null; } }

	public abstract ILoadPrefabsDecorator Ready(Transform _parent_transform, UriElement _element);
	public abstract ILoadPrefabsDecorator Execute(GameObject _newpref);

	protected void InitComponents(GameObject target)
	{
		Components.AddRange(target.GetComponentsInChildren<Component>(true));
	}

	public T AddComponent<T>() where T : Component { return newpref.AddComponent<T>(); }
	public Component AddComponent(string type) { return newpref.AddComponent(type); }
	public T GetComponent<T>() where T : Component { return newpref.GetComponent<T>(); }
	public Component GetComponent(string type) { return newpref.GetComponent(type); }
	public T GetComponentInChildren<T>() where T : Component { return newpref.GetComponentInChildren<T>(); }
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return newpref.GetComponentsInChildren<T>(includeInactive); }

	public static void DontDestroyOnLoad(Object target)
	{
		Object.DontDestroyOnLoad(target);
	}
}
