using UnityEngine;

/// <summary>
/// Count of target enemies still to defeat (set on the prefab), shown on its label.
/// </summary>
public class ParameterTargetNumber : SystemBase<ParameterTargetNumber>
{
	public int target_number;
	UILabel label;

	void Awake()
	{
		label = GetComponentInChildren<UILabel>();
		refreshView();
	}

	public void CountDownTargetNumber(int num)
	{
		target_number = Mathf.Max(0, target_number - num);
		refreshView();
	}

	void refreshView()
	{
		if (label != null)
		{
			label.text = target_number.ToString();
		}
	}
}
