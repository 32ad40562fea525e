using System;

/// <summary>
/// The dialog for long messages; shown by DialogController for large message requests.
/// </summary>
public class LargeDialogController : DialogController
{
	public new static LargeDialogController instance;

	public new static bool IsActiveMyDialog {
		get { return instance != null && instance.gameObject.activeSelf; }
	}

	public new static void Close(Action callback)
	{
		close(instance, callback);
	}
}
