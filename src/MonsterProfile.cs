/*
 * Stores monster profile rows that pair a profile_id with a message.
 */
using System.Collections.Generic;
using LitJson;

public class LoadJsons_MonsterProfile:ILoadJsonUserDefault<MonsterProfile>
{
	public static Dictionary<string,MonsterProfile> getList()
	{
		return GetInstance().GetAll();
	}

	/// <summary>
	/// Returns the message of the first row whose profile_id matches. An unmatched id, or a null or
	/// empty one, returns error text instead of null.
	/// </summary>
	public static string getProfile(string profile_id)
	{
		Dictionary<string,MonsterProfile> dict= getList();

		if(!string.IsNullOrEmpty(profile_id))
		{
			foreach(var v in dict)
			{
				if(v.Value.profile_id==profile_id)
					return v.Value.message;            
			}

			return string.Format(" ERROR : 説明が見つかりません\n( profile_id. [ {0} ] )",profile_id);
		}

		return string.Format(" ERROR : profile_id が null です。",profile_id);
	}
}

[System.Serializable]
public class MonsterProfile:ISetting
{
	public string profile_id;
	public string message;
}
