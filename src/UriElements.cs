using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The list of prefab elements of one content node of a UriOfPrefab file.
/// </summary>
[Serializable]
public class UriElements : IEnumerable<UriElement>
{
	public List<UriElement> values = new List<UriElement>();

	public void Add(UriElement e)
	{
		values.Add(e);
	}

	public IEnumerator<UriElement> GetEnumerator()
	{
		return values.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return values.GetEnumerator();
	}
}
