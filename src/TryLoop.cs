using System;

/// <summary>
/// Loop guard for coroutines: Next is true while the check holds and the try count is not used up
/// (a maximum of 0 means no limit).
/// </summary>
public class TryLoop
{
	Func<bool> method = () => false;
	int max;
	public int count;

	public TryLoop() : this(LoaderSetting.tryloop_max_try) {}

	public TryLoop(int max)
	{
		this.max = max;
	}

	public TryLoop setMethod(Func<bool> m)
	{
		method = m;
		return this;
	}

	public bool Next()
	{
		if (max > 0 && count >= max) {
			Debug.LogWarning("TryLoop over the max try {0}", max);
			return false;
		}
		count++;
		return method();
	}
}
