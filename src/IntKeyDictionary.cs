using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A dictionary keyed by number that LitJson's JsonMapper can fill from a JSON object (whose keys are text).
/// </summary>
public class IntKeyDictionary<TValue> : Dictionary<int, TValue>, IDictionary
{
	void IDictionary.Add(object key, object value)
	{
		Add(Convert.ToInt32(key), (TValue)value);
	}

	public TValue this[string key] {
		get { return this[int.Parse(key)]; }
		set { this[int.Parse(key)] = value; }
	}
}
