using System;

/// <summary>
/// One prize of a login bonus sheet and the stamp (day) that gives it.
/// </summary>
[Serializable]
public class StampData : PrizeData
{
	public int stamp;
}
