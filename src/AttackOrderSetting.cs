/*
 * Declares the loader and record type for settings holding a single attack_order string.
 */
using UnityEngine;

public class LoadJsons_AttackOrderSetting : ILoadJsonUserDefault<AttackOrderSetting>
{
	public override string getApiName()
	{
		return base.getApiName();
	}
}

[System.Serializable]
public class AttackOrderSetting: ISetting
{
	public string attack_order { get; set; }
}
