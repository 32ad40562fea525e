using UnityEngine;

/// <summary>
/// Detail panel of an evolution material, shown over the evolution screen; back hides it.
/// </summary>
public class EvolutionMaterialDetail : UIControllBase
{
	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
	}

	void OnBackButton()
	{
		SetView(false);
	}

	protected override void awakeControll()
	{
		var b = getWidgetContainer<UIButton>("btn_back");
		if (b != null) AddEventTrigger(b.gameObject, this, "OnBackButton");
	}

	protected override void startControll() { }
	protected override void updateControll() { }
	protected override void destroyControll() { }
}
