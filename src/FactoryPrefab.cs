/*
 * Static helpers that make GameObjects from Resources paths or from existing originals. The Create
 * overloads resolve a path or a parent and all lead to the four-argument Create, which copies the
 * original and hands the copy to Initialize. Initialize names, activates and parents the object,
 * then copies scale, position, rotation, layer and tag from the original, or sets scale to one and
 * position to zero when there is no original.
 */
using UnityEngine;

public class FactoryPrefab
{
	public FactoryPrefab() { }
	
	public static GameObject Create(string path)
	{
		return Create(Load<GameObject>(path), (GameObject)null);
	}

	public static GameObject Create(string path , GameObject parent)
	{
		return Create(Load<GameObject>(path), parent);
	}

	public static GameObject Create(string path , GameObject parent ,string name , bool awake)
	{
		return Create(Load<GameObject>(path), getTransform(parent), name , awake);
	}

	public static GameObject Create(GameObject original)
	{
		if (original == null) return null;
		// With no explicit parent, the copy is placed under the original's own parent, or left
		// unparented if the original has none.
		return Create(original, getParentTransform(original), original.name ,true);
	}

	public static GameObject Create(GameObject original, string name)
	{
		return Create(original, getParentTransform(original), name ,true);
	}

	public static GameObject Create(GameObject original, GameObject parent)
	{
		if (original == null) return null;
		return Create(original, getTransform(parent), original.name ,true);
	}

	public static GameObject Create(GameObject original, Transform parent ,string name , bool awake)
	{		
		if (original == null) return null;
		return Initialize(MonoBehaviour.Instantiate(original) as GameObject,original, parent, name, awake);
	}
	
	public static GameObject Initialize(GameObject go,GameObject parent){
		return Initialize(go,null, getTransform(parent) ,null , true);
	}

	public static GameObject Initialize(GameObject go, GameObject original , Transform parent){
		return Initialize(go,original ,parent ,null , true);
	}

	public static GameObject Initialize(GameObject go, GameObject original , Transform parent, string name , bool awake = true)
	{		
		if(name != null){
			go.name = name;
		}
		go.SetActive(awake);
		
		if(parent != null){
			// Setting transform.parent keeps the world position, which is why the local values are
			// written again afterwards.
			go.transform.parent = parent;
		}
		if (original != null) {
			go.transform.localScale = original.transform.localScale;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.layer = original.layer;
			go.tag = original.tag;	
		}else{
			// Rotation is left as it is when there is no original.
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
		}

		
		return go;
	}

	static Transform getTransform(GameObject original)
	{
		return original == null ? null : original.transform;
	}
	
	static Transform getParentTransform(GameObject original)
	{
		return (original == null || original.transform.parent == null) ? null : original.transform.parent;
	}

	/// <summary>
	/// Returns null and logs an error when the file is missing or is not a T; an exception from
	/// Resources.Load is handled the same way.
	/// </summary>
	public static T Load<T>(string filename) where T : UnityEngine.Object
	{
		try{
			T t = Resources.Load(filename) as T;
			if(t == null){
				Debug.LogError("! missing file  ...name: " + filename);
			}
			return t;
		}
		catch(System.Exception e){
			System.Console.WriteLine("{0} Exception caught.", e);
			Debug.LogError("! missing file  ...name: " + filename);
			return null;
		}
	}
}
