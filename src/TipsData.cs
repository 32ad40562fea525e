using System;

/// <summary>
/// One loading tip; type names the typeCode of the loads it is shown on.
/// </summary>
[Serializable]
public class TipsData : ISetting
{
	public enum typeCode
	{
		none,
		all,
		login,
		tutorial,
		maxdownload,
	}

	public string type;
	public string title;
	public string text;
}
