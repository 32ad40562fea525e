using System;

/// <summary>
/// The answer of TakeoverEnd: the account that this device now plays.
/// </summary>
[Serializable]
public class TakeOverEnd : ISetting
{
	public string gameuserId { get; set; }
}
