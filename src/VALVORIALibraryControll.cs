using UnityEngine;

/// <summary>
/// Adds nothing to VALVORIADefault; the type only picks default loading.
/// </summary>
public class VALVORIALibraryControll : VALVORIADefault
{

	public VALVORIALibraryControll ()
	{

	}
}
