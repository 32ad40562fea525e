using UnityEngine;
using System.Collections;

/// <summary>
/// Result shown after a monster strengthening: levels and experience before and after; it fades
/// out by itself and returns to the strengthening panel.
/// </summary>
public class MonsterStrengtheningResult : UIControllBase
{
	private MonsterStrengthening strengtheningRoot;
	private UILabel Label_level;
	private UILabel Label_exp;
	private UILabel Label_skill;
	private float viewTime = 2.0f;

	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
	}

	public void SetReceiver(MonsterStrengthening root)
	{
		strengtheningRoot = root;
	}

	public void SetResultParam(CombineInventoryResult result)
	{
		if (result == null) return;
		if (Label_level != null) Label_level.text = string.Format("Lv{0} → Lv{1}", result.beforeLevel, result.afterLevel);
		if (Label_exp != null) Label_exp.text = string.Format("+{0}", result.addExp);
		if (Label_skill != null) NGUITools.SetActive(Label_skill.gameObject, result.skillLevelUp > 0);
	}

	/// <summary>
	/// Shows the result for a while, then hides it and goes back to the strengthening panel.
	/// </summary>
	public void PlayFadeOut()
	{
		SetView(true);
		StopAllCoroutines();
		StartCoroutine(fadeOut());
	}

	IEnumerator fadeOut()
	{
		yield return new WaitForSeconds(viewTime);
		SetView(false);
		if (strengtheningRoot != null) strengtheningRoot.SendMessage("GoToStrengtheningExequte");
	}

	protected override void awakeControll()
	{
		Label_level = getWidget<UILabel>("Label_level");
		Label_exp = getWidget<UILabel>("Label_exp");
		Label_skill = getWidget<UILabel>("Label_skill");
	}

	protected override void startControll() { }
	protected override void updateControll() { }
	protected override void destroyControll() { }
}
