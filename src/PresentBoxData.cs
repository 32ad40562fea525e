using System;
using UnityEngine;

/// <summary>
/// One present in the present box; the first prize drives its icon and names.
/// </summary>
[Serializable]
public class PresentBoxData : ISetting
{
	public string param;
	public MyDateTime receiveDate;
	public PrizeData[] present;

	PrizeData first { get { return (present != null && present.Length > 0) ? present[0] : null; } }

	public MonoBehaviour FactoryThumbnailAndFrame(GameObject target)
	{
		return first == null ? null : first.FactoryThumbnailAndFrame(target);
	}

	public T getMstItem<T>() where T : class
	{
		return first == null ? null : first.getMstItem<T>();
	}
}
