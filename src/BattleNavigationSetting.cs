using UnityEngine;
using System;


public class LoadJsons_BattleNavigationSetting : ILoadJsonUserDefault<BattleNavigationSetting>
{
	public override string getApiName()
	{
		return base.getApiName();
	}

	/// <summary>
	/// Never throws: a failed lookup is logged and null is returned, as for a missing index.
	/// </summary>
	public static BattleNavigationSetting Get(string index)
	{
		BattleNavigationSetting r = null;
		try
		{
			r = ILoadJsonUserDefault<BattleNavigationSetting>.GetInstance ().Get (index.ToString());
		}
		catch (Exception e) 
		{
			Debug.LogWarning ("LoadJsons_BattleNavigationSetting.Get : index {0}, Exception {1}", index, e);
		}
		return  r;
	}
}

[System.Serializable]
public class BattleNavigationSetting: ISetting
{
	public string text_color { get; set; }
	public int priority { get; set; }
	public int not_same_disp { get; set; }
	public string main_text { get; set; }

}
