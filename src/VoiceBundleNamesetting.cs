using System;

/// <summary>
/// Which voice bundle a clip name belongs to: clips containing name use Bundle, or the first substring characters.
/// </summary>
[Serializable]
public class VoiceBundleNamesetting : ISetting
{
	public const int DefaultSubstring = 3;

	public string name;
	public string Bundle;
	public int substring = DefaultSubstring;
}
