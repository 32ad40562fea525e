/*
 * Loads model effect settings and offers static shortcuts to four named entries: death, explosion,
 * gimmick production and explosion type. Each setting carries effect names and wait times for
 * damage, death, entry, skill, cure and route effects. Clone gives a separate copy that callers
 * can change.
 */
using UnityEngine;
using System;


	
	public	class	LoadJsons_ModelEffectSetting : ILoadJsonUserDefault<ModelEffectSetting> {

		private	static	readonly string	production_death		= "ProductionDeath";
		private	static	readonly string	production_explosion	= "ProductionExplosion";
		private	static	readonly string	production_gimmick		= "ProductionGimmick";
		private	static	readonly string	explosion_type			= "ExplosionType";

		public override	string	getApiName()	{ return base.getApiName(); }
		/// <summary>
		/// Returns null for a missing key, so callers of the static shortcuts below must handle a
		/// null result.
		/// </summary>
		public override ModelEffectSetting Get(string index)  {
			if(!data.ContainsKey(index)){ return null; }
			return data[index];
		}

		public	static	ModelEffectSetting	GetProductionDeath       ()	{	 return instance.Get (production_death    );	}
		public	static	ModelEffectSetting	GetProductionExplosion   ()	{	 return instance.Get (production_explosion);	}
		public	static	ModelEffectSetting	GetProductionGimmick ()	{	 return instance.Get (production_gimmick);	}
		public	static	ModelEffectSetting	GetExplosionType ()	{	 return instance.Get (explosion_type);	}

}

[System.Serializable]
public class ModelEffectSetting : ISetting {

    public string fx_damage { get; set; }
    public string fx_critical_damage { get; set; }
    public string fx_sp_damage { get; set; }
    public string fx_sp_critical_damage { get; set; }

    public float damage_waittime { get; set; }

    public string fx_death { get; set; }

    public string fx_finish { get; set; }

    public float explosion_waittime { get; set; }

    public float death_waittime { get; set; }

    public float camera_waittime { get; set; }
 	public string	fx_marker		{ get; set; }
 	public string	fx_entry		{ get; set; }
 	public string	fx_entry_type	{ get; set; }

 	public string	fx_skill_operation	{ get; set; }
 	public string	fx_skill_operation_type	{ get; set; }
 	public string	fx_combo_skill	{ get; set; }
 	public string	fx_combo_skill_type	{ get; set; }
 	public string	fx_cure	{ get; set; }
 	public string	fx_cure_abnormal	{ get; set; }

 	public string	fx_route	{ get; set; }
 	public string	fx_route_child_p	{ get; set; }
 	public string	fx_route_child_e	{ get; set; }
 	public string	fx_route_child_p_warp	{ get; set; }

	public ModelEffectSetting Clone()
	{
						// MemberwiseClone makes a shallow copy. Since every member here is a
						// string or float, changing the clone's properties leaves the original
						// unchanged.
						return (ModelEffectSetting)MemberwiseClone();
	}


};
