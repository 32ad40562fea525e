/*
 * Pairs an empty JsonData subclass with a serializable setting that declares no members.
 */
using UnityEngine;
using LitJson;

public class JsonData_ExtendFriendBox : JsonData { }


[System.Serializable]
public class ExtendFriendBox : ISetting
{
}
