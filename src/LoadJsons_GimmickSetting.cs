/*
 * Defines gimmick settings and their loader. Get falls back to the common entry when an index is
 * missing. The string fields come from data and are turned into enums and vectors by parsing
 * properties. Assigning target then attaches a behaviour component chosen by the gimmick type.
 */
using UnityEngine;
using System;


	public	class	LoadJsons_GimmickSetting : ILoadJsonUserDefault<GimmickSetting> {

	
		/// <summary>
		/// Any unknown index is replaced by the shared common key before the lookup, so callers get
		/// common values instead of a per-gimmick entry.
		/// </summary>
		public	override	GimmickSetting	Get(string index)  {

			if(!data.ContainsKey(index)){

				index = Define._setting_common;

			}

			return data[index];

		}


}

[System.Serializable]
public class GimmickSetting : ISetting
{

	public collidertype damage_collidertype
	{
		get
		{
			// An empty string maps to value 0, which is none. Any other text must match an enum
			// name exactly: "box" gives box, and an unknown name makes Enum.Parse throw.
			return (collidertype)(String.IsNullOrEmpty( damage_collider )?0:Enum.Parse( typeof(collidertype), damage_collider ));
		}
	}
	public Vector3 damage_collider_center_vector
	{
		get
		{
			return String.IsNullOrEmpty( damage_collider_center )?Vector3.zero:ILoadJsonsUserConverter.ParseVector3(damage_collider_center);
		}
	}
	public Vector3 damage_collider_size_vector
	{
		get
		{
			return String.IsNullOrEmpty( damage_collider_size )?Vector3.zero:ILoadJsonsUserConverter.ParseVector3(damage_collider_size);
		}
	}
	public Vector3 shadow_scale_vector
	{
		get
		{
			return String.IsNullOrEmpty( shadow_scale )?Vector3.zero:ILoadJsonsUserConverter.ParseVector3(shadow_scale);
		}
	}
	public Vector3 shadow_offset_vector
	{
		get
		{
			// Unlike the other vectors, an empty offset defaults to Vector3.one rather than zero.
			return String.IsNullOrEmpty( shadow_offset )?Vector3.one:ILoadJsonsUserConverter.ParseVector3(shadow_offset);
		}
	}

	public collidertype hit_collidertype
	{
		get
		{
			return (collidertype)(String.IsNullOrEmpty( hit_collider )?0:Enum.Parse( typeof(collidertype), hit_collider ));
		}
	}
	public Vector3 hit_collider_center_vector
	{
		get
		{
			return String.IsNullOrEmpty( hit_collider_center )?Vector3.zero:ILoadJsonsUserConverter.ParseVector3(hit_collider_center);
		}
	}
	public Vector3 hit_collider_size_vector
	{
		get
		{
			return String.IsNullOrEmpty( hit_collider_size )?Vector3.zero:ILoadJsonsUserConverter.ParseVector3(hit_collider_size);
		}
	}
	
	public enum collidertype
	{
		none,
		box,
		capsule,
		sphere
	}
	
	public enum gimmicktype
	{
		Wall,
		DamageWall,
		AbnormalWall,
		Bomb,
		AbnormalBomb,
		HealItem,
		HealAllItem,
		HealFrontItem,
		AddSPItem,
		AddSPFrontItem,
		AddSPAllItem,

	}
	
	public string assetbundle;
	public string resource;
	public string type;
	public string abnormal;
	public int element;
	public int damage;
	public string damage_collider;
	public string damage_collider_center;
	public string damage_collider_size;
	public string hit_collider;
	public string hit_collider_center;
	public string hit_collider_size;
	public string damage_effect;
	public string damage_effect_settingname;
	public string wait_effect;
	public string shadow_scale;
	public string shadow_offset;
	public float vanish_start_time;
	public float vanish_time;
	public float pushtime = 0.5f;
	public float push_power = 3.0f;
	public float destroytime = 0.1f;
	public string inventoryId;
	
	private GameObject _target;
	public	static	string	damage_effect_settingname_default = "EFT_once";

	/// <summary>
	/// The full removal delay is the push phase plus the destroy delay; with the defaults that is
	/// 0.5 + 0.1 = 0.6.
	/// </summary>
	public	float	getDestroyTime
	{
		get
		{
			return pushtime+destroytime;
		}
	}

	public	float	getChainTime
	{
		get
		{
			return destroytime;
		}
	}

	public GameObject target
	{
		get{return _target;}
		// Setting a target runs Init immediately, so each assignment attaches another behaviour
		// component to the new object.
		set
		{
			_target = value;
			Init();
		}
	}
	
	public gimmicktype typeenum
	{
		get
		{
			// An empty type yields value 0, which is Wall.
			return (gimmicktype)(String.IsNullOrEmpty( type )?0:Enum.Parse( typeof(gimmicktype), type ));
		}
	}
	
	[SerializeField]
	public IGimmickActionImplement gimmickclass;
	
	/// <summary>
	/// Builds the component name from the type enum, for example "Bomb" gives "GimmickActionBomb".
	/// It passes this setting in through Set and then initialises the returned action. inventoryId
	/// is first overwritten with the setting's index.
	/// </summary>
	private void Init()
	{
		inventoryId = index;
		gimmickclass = (target.AddComponent("GimmickAction"+typeenum.ToString()) as IGimmickActionImplement).Set(this);
		gimmickclass.Init();
	}

}
