/*
 * After the base component list, publishes the parent object and the new prefab's first UILabel
 * object through Labeling's static fields.
 */
using UnityEngine;

public class VALVORIALabeling :  VALVORIADefault{
	
	public VALVORIALabeling(){
	
	}
	
	protected override void AddComponentList (){
		base.AddComponentList ();
		
		Labeling.effect_layerObject = this.parent_transform.gameObject;
		Labeling.effect_labelObject = this.newpref.GetComponentInChildren<UILabel> ().gameObject;
	}
}
