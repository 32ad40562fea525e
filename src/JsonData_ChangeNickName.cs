/*
 * Pairs an empty JsonData subclass with a serializable nickname setting.
 */
using UnityEngine;
using LitJson;

public class JsonData_ChangeNickName : JsonData { }


[System.Serializable]
public class ChangeNickName : ISetting
{
	public string nickname { get; set; }
}
