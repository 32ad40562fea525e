/*
 * Loads character model settings. While loading, it turns the raw radius, height and center fields
 * into capsule values typed as float and Vector3, for later use. Missing indexes return null
 * instead of falling back to a default entry.
 */
using UnityEngine;
using System;


public	class	LoadJsons_ModelSetting : ILoadJsonUserDefault<ModelSetting> {
	public override	string	getApiName()	{ return base.getApiName(); }
	/// <summary>
	/// Runs per loaded entry: it fills the capsule fields from the raw double and string values and
	/// then hands the entry on to the base extension.
	/// </summary>
	protected override void setParamExtension(ref ISetting val) {
		ModelSetting i = (object)val as ModelSetting ;
		i.capsule_height = ILoadJsonsUserConverter.ParseFloat (i.height);
		i.capsule_radius = ILoadJsonsUserConverter.ParseFloat (i.radius);
		i.capsule_center = ILoadJsonsUserConverter.ParseVector3 (i.center);
		val = i;
		base.setParamExtension (ref val);
	}

	
	public override ModelSetting Get(string index)  {
		if(!data.ContainsKey(index)){ return null; }
		return data[index];
	}
}

[System.Serializable]
public class ModelSetting : ISetting {
    public float capsule_radius { get; set; }
    public float capsule_height { get; set; }
    public Vector3 capsule_center { get; set; }

	/// <summary>
	/// These raw values are the sources converted into capsule_radius, capsule_height and
	/// capsule_center during loading.
	/// </summary>
	public 	double	radius		{ get; set; }
	public 	double	height		{ get; set; }
	public 	string	center		{ get; set; }
	public 	string	body		{ get; set; }
	public 	string	core		{ get; set; }
	public 	string	head		{ get; set; }
	public 	string	breast		{ get; set; }
	public 	string	rhand		{ get; set; }
	public 	string	lhand		{ get; set; }
	public 	string	rarm		{ get; set; }
	public 	string	larm		{ get; set; }
	public 	string	rfoot		{ get; set; }
	public 	string	lfoot		{ get; set; }
	public 	string	rleg		{ get; set; }
	public 	string	lleg		{ get; set; }
	public 	string	rwepon		{ get; set; }
	public 	string	lwepon		{ get; set; }
	public 	string	hip		{ get; set; }


        public ModelSetting Clone()
        {
                return (ModelSetting)MemberwiseClone();
        }
}
