/*
 * Owns the battle field objects under its transform as a singleton: Awake indexes the child
 * transforms as fields, and Start activates the one named by the UriElement. ChangeField keeps at
 * most one field active. ChangeFieldToTransition shifts StepLoaderController's transform by
 * transitionPosition and back. It clones the field named "transition00" into a temporary container
 * and later destroys that container.
 */
using System.Linq;
using System.Collections.Generic;
using System;

using UnityEngine;

public class BattleFieldController : MonoBehaviour{
	public static BattleFieldController instance;

	[Serializable]
	public class Field{
		public enum FieldType{
			transition,
			floor,
		}
		public string index;
		public FieldType type;
		public GameObject gameObject;
		public Transform transfrom;
		public Field(Transform t){
			index = t.name;
			transfrom = t;
			gameObject = t.gameObject;
			// Names starting with "floor" become floor fields, all others transition fields; e.g.
			// "floor01" is floor, "transition00" is transition.
			type = t.name.StartsWith(FieldType.floor.ToString()) ? FieldType.floor : FieldType.transition;
		}
	}

	//transition
	[SerializeField] private Vector3 transitionPosition = new Vector3(0,100,0);

	//Public Field
	public List<Field> fields = new List<Field>();
	public UriElement element;
	public string tmpfieldname = ":tmporaryField";
	//Funciton MonoBehavior
	void Awake(){
		instance = this;
		// Every descendant, including inactive ones and this object itself, takes this object's
		// tag and layer. This object and nodes named exactly "floor" or "transition" are not
		// indexed as fields.
		foreach(var t in GetComponentsInChildren<Transform>(true)){
			t.tag = gameObject.tag;
			t.gameObject.layer = gameObject.layer;
			if(!t.name.Equals(name) && !t.name.Equals(Field.FieldType.floor.ToString()) && !t.name.Equals(Field.FieldType.transition.ToString())){
				fields.Add(new Field(t));
			}
		}
	}
	void Start(){
		// Reuses an existing UriElementHolder or adds one, so element is available before the
		// first field change.
		element = (GetComponent<UriElementHolder>() ?? gameObject.AddComponent<UriElementHolder>()).element;
		ChangeField(element.battlefield , true);
	}
	void OnDestroy(){
		instance = null;		
	}
	public Field ChangeField(string index , bool setActive = true){
		Debug.Log("............change field to ... {0}",index);
		// Every field is deactivated first, so afterwards only the selected field, or none, is
		// active.
		fields.All(c =>{
			c.gameObject.SetActive(false);
			return true;
		});
		// An unknown index logs an error and returns the first field, left inactive.
		if(fields.Where(c=>c.index == index).Count() == 0){
			Debug.LogError("SELECT MAP INDEX IS NULL  @ {0}", index);
			return fields[0];
		}
		var f = fields.Where(c=>c.index == index).First();
		if(setActive) f.gameObject.SetActive(true);
		
		return f;
	}
	
	public GameObject ChangeFieldToTransition(bool toTransition ,  GameObject[] characters){
		Debug.Log("............ChangeFieldToTransition ... {0}",toTransition);
		var mapBlock = StepLoaderController.instance.transform;
		var characterTransforms = characters.Select (c => c.transform).ToList ();
		
		var tempObject = createTmporaryField ();
		// Calls with true and false must alternate so the map offsets cancel; true returns an
		// active clone of "transition00" in the temporary container.
		if(toTransition){
			mapBlock.position += transitionPosition;
			var field  = ChangeField("transition00" , false );
			var clone = FactoryPrefab.Create( field.gameObject ,tempObject);
			clone.SetActive(true);
			return clone;
		}else{
			// Moving back destroys the temporary container together with the clone and calls
			// GCCollect, returning null.
			mapBlock.position -= transitionPosition;
			if (tempObject)
				UnityEngine.Object.Destroy (tempObject);
			AssetBundleDLFromXML.GCCollect (2);
			return null;
		}
	}
	GameObject createTmporaryField(){
		// Reuses the container found by name or creates it, parented under "Fieldbox" or else
		// under the Quest location entity.
		var tmpf = (GameObject.Find(tmpfieldname) ?? new GameObject(tmpfieldname));
		tmpf.transform.parent = (GameObject.Find ("Fieldbox") ?? LocationEntityBase<Quest>.getInstance().gameObject).transform;
		return tmpf.gameObject;
	}
	
}
