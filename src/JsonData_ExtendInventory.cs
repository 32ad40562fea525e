/*
 * Pairs an empty JsonData subclass with a serializable setting that holds free points, paid points
 * and an inventory maximum.
 */
using UnityEngine;
using LitJson;

public class JsonData_ExtendInventory : JsonData { }


[System.Serializable]
public class ExtendInventory : ISetting
{
	public int freePoint { get; set; }
	public int paidPoint { get; set; }
	public int maxInventry { get; set; }
}
