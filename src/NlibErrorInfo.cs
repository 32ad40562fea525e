using System;

/// <summary>
/// What a server result code means: its name, whether it is passed over silently, and the recover
/// action to run.
/// </summary>
public class NlibErrorInfo
{
	public string code;
	public bool skip;
	public Action<ILoadStreamInfo> action;
}
