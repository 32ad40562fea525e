using UnityEngine;

/// <summary>
/// Adds nothing to VALVORIAStepLoader; the type only picks step loader behaviour.
/// </summary>
public class VALVORIAStepLoaderExtend : VALVORIAStepLoader
{
	public VALVORIAStepLoaderExtend ()
	{
	}
}
