using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Held by a login bonus cell: the prizes of that cell's stamp.
/// </summary>
public class BonusData : MonoBehaviour
{
	public List<StampData> stamp_list = new List<StampData>();

	public void Add(StampData data)
	{
		stamp_list.Add(data);
	}
}
