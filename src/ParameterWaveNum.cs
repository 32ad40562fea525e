using UnityEngine;

/// <summary>
/// Wave counter label ("current/max", waves counted from 1) of the battle screen.
/// </summary>
public class ParameterWaveNum : MonoBehaviour
{
	static ParameterWaveNum instance;
	UILabel label;

	void Awake()
	{
		instance = this;
		label = GetComponentInChildren<UILabel>();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Called when a new wave is loaded.
	/// </summary>
	public static void refresh()
	{
		refreshView();
	}

	public static void refreshView()
	{
		if (instance == null || instance.label == null || StepLoaderController.instance == null || StepLoaderController.instance.dataclass == null)
		{
			return;
		}
		StepLoaderData data = StepLoaderController.instance.dataclass;
		instance.label.text = string.Format("{0}/{1}", data.current, data.max);
	}
}
