using System;

/// <summary>
/// The answer of TakeoverStart: the takeover id, its code and until when they hold.
/// </summary>
[Serializable]
public class TakeOverStart : ISetting
{
	public string uid { get; set; }
	public string code { get; set; }
	public MyDateTime expiration { get; set; }
}
