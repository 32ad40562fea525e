/*
 * Wraps the loader for abnormal status settings, whose Get never throws: on failure it logs a
 * warning and returns a fresh empty setting instead.
 */
using UnityEngine;
using System;

public class LoadJsons_AbnormalStatusSetting : ILoadJsonUserDefault<AbnormalStatusSetting>
{
	public override string getApiName()
	{
		return base.getApiName();
	}

	public static AbnormalStatusSetting Get(string index)
	{
		// Starts as an empty setting, so an exception in the lookup leaves this default as the
		// result.
		var r = new AbnormalStatusSetting ();
		try
		{
			r = ILoadJsonUserDefault<AbnormalStatusSetting>.GetInstance ().Get (index);
		}
		catch (Exception e) 
		{
			Debug.LogWarning ("LoadJsons_AbnormalStatusSetting.Get : index {0}, Exception {1}", index, e);
		}
		return  r;
	}
}

[System.Serializable]
public class AbnormalStatusSetting : ISetting
{
	public string Type { get; set;}
	public float KeepTime { get; set; }
	public int Percentage { get; set; }
	public float Value01{ get; set; }
	public float Value02 { get; set;}
	public string ValueHandling { get; set;}
}
