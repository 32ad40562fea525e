using UnityEngine;

/// <summary>
/// 攻撃に関する設定
/// </summary>
public class LoadJsons_AttackSetting : ILoadJsonUserDefault<AttackSetting>
{
	public override string getApiName()
	{
		return base.getApiName();
	}
}

/// <summary>
/// 各攻撃属性.
/// </summary>
[System.Serializable]
public class AttackSetting : ISetting
{

	public string motion;

	public string abnormal;

	/// <summary>
	/// 攻撃の属性
	/// 0:斬撃/ 1:打撃 / 2:地 / 3:水 / 4:火 / 5:風 / 6:光 / 7:毒
	/// </summary>
	public int attribute;

	/// <summary>
	/// Parsed by ParseVector3 as comma-separated x,y,z; the default is a unit-sized range with no
	/// offset.
	/// </summary>
	public string range_size = "1,1,1";

	public string range_offset = "0,0,0";

	/// <summary>
	/// 攻撃の範囲、モデルタイプ
	/// </summary>
	public string range_object;

	/// <summary>
	/// 斬撃、打撃のとき出すエフェクト
	/// </summary>
	public FxSettings[] attack_start_fxs;

	/// <summary>
	/// 属性攻撃のときだす攻撃エフェクト
	/// </summary>
	public FxSettings[] attack_hit_fxs;

	/// <summary>
	/// サウンドの配列
	/// </summary>
	public SoundSettings[] attack_sounds;

	/// <summary>
	/// 攻撃のフレーム位置
	/// </summary>
	public int hit_frame;

	public Vector3 getRangeSize {
	
		get{ return ILoadJsonsUserConverter.ParseVector3(range_size); }
	}
	
	public Vector3 getRangeOffset {
		
		get{ return ILoadJsonsUserConverter.ParseVector3(range_offset); }
	}


	/// <summary>
	/// Shallow copy: the fx and sound arrays are shared with the source, so editing their elements
	/// changes both.
	/// </summary>
	public AttackSetting Clone()
	{
		return (AttackSetting) this.MemberwiseClone();
	}
}
