using System;

/// <summary>
/// A set of voice clip names (read by property name) and the bundle they load from.
/// </summary>
[Serializable]
public class VoiceSetting : ISetting
{
	public string assetbundle { get; set; }
}
